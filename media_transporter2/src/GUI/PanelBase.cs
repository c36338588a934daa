/*
 * Base for switchable panels, giving a host enter and leave hooks and a SettingEnable flag that
 * raises PropertyChanged when its value changes. IsActive is set by the base AfterEnterPanel and
 * cleared by the base BeforeLeavePanel. Status text reaches the host through
 * UpdateStatusMessageRequest only while IsActive is true. Overrides therefore need to call the
 * base hooks, or status messages are dropped.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    public class PanelBase : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Gates SetStatusMessage; true between AfterEnterPanel and BeforeLeavePanel.
        /// </summary>
        protected bool IsActive = false;
        protected bool _settingEnable = true;
        public event PropertyChangedEventHandler PropertyChanged; // implements INotifyPropertyChanged
        protected void NotifyPropertyChanged(string info)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public virtual bool SettingEnable
        {
            get { return _settingEnable; }
            set
            {
                // Notifies only on a real change, so setting the same value again raises no event.
                if(this._settingEnable != value)
                {
                    this._settingEnable = value;
                    NotifyPropertyChanged("SettingEnable");
                }
            }
        }

        public virtual bool CanEnterPanel() { return true; }
        /// <summary> Before entering panel. Override is not necessary for currently transition. </summary>
        public virtual void BeforeEnterPanel() { }
        /// <summary> After entering panel. </summary>
        public virtual void AfterEnterPanel() { IsActive = true; }
        public virtual bool BeforeLeavePanel()
        {
            // Clears the status text while IsActive is still true; if IsActive were cleared first,
            // this clear would be suppressed.
            SetStatusMessage(string.Empty);
            IsActive = false;
            return true;
        }
        public virtual void AfterLeavePanel() { }

        public event System.EventHandler<SetStatusEventArgs> UpdateStatusMessageRequest; // StatusBar操作を伴うイベントハンドラを登録するハンドラ
        protected void SetStatusMessage(string message) // StatusBarの文字列設定
        {
            // Does nothing when the panel is inactive or no handler is attached.
            if (IsActive && UpdateStatusMessageRequest != null) UpdateStatusMessageRequest(this, new SetStatusEventArgs(message));
        }
    }
}
