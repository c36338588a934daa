/*
 * Shows a strip of twelve month tab buttons under a host panel and reports which month is picked.
 * The constructor places the buttons in a row just below ControlPanel. A click, by the user or
 * through SelectMonth, enlarges that button, deselects and shrinks the others, then raises
 * PageClicked with the month parsed from the button's Tag. SetSPStatus and SetDefault turn a
 * highlight flag on or off by month number. ORTabPageButton paints itself from its selected and
 * highlight flags, and outside code puts its content into ControlPanel with AddControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Event data holding one integer; PageClicked uses it for the month number parsed from the
    /// clicked button's Tag.
    /// </summary>
    public class EventArgs_Int : EventArgs
    {
        public int value;

        public EventArgs_Int(int val)
        {
            value = val;
        }
    }

    public partial class CalendarControl : UserControl
    {
        /// <summary>
        /// The twelve buttons in month order 1 to 12. This order, not the order they were added to
        /// Controls, sets their left-to-right position in init and the order in which SetDefault,
        /// SetSPStatus and SelectMonth search them.
        /// </summary>
        ORTabPageButton[] _buttonList;
        /// <summary>
        /// Size of an unselected button, taken after layout; Page_Click compares against it to tell
        /// whether a button is currently enlarged.
        /// </summary>
        Size _defaultBtnSize;
        /// <summary>
        /// コンストラクタ
        /// 各月ごとのパネルに遷移するボタンの表示位置を計算している
        /// </summary>

        public CalendarControl()
        {
            // Must run first so the button fields and ControlPanel's bounds exist before
            // Initialize reads them.
            InitializeComponent();

            Initialize();
        }

        /// <summary>
        ///初期化処理
        /// </summary>
        void Initialize()
        {
            // Filled before init because init sizes and places the buttons by walking this array.
            _buttonList = new ORTabPageButton[] {
                this.orTabPageButton1, this.orTabPageButton2, this.orTabPageButton3,
                this.orTabPageButton4, this.orTabPageButton5, this.orTabPageButton6,
                this.orTabPageButton7, this.orTabPageButton8, this.orTabPageButton9,
                this.orTabPageButton10, this.orTabPageButton11, this.orTabPageButton12
            };
            init();
        }

        /// <summary>
        /// 表示する月の数(12)で表示位置を調整
        /// </summary>
        private void init()
        {
            // Example: a panel 650 px wide gives 650 / 13 = 50 px per button. The spare thirteenth
            // slot and integer division leave unused space at the right end.
            int btnwidth  = this.ControlPanel.Size.Width / (_buttonList.Count()+1); //controlpanelの幅を月数+1で割る
            // The row sits directly under the panel, starting at its bottom edge.
            int Y = this.ControlPanel.Location.Y + this.ControlPanel.Height;

            // With width 50, buttons start at X = 5, 55, 105, ... 555 (X plus one pixel), so each
            // touches the next.
            int X = 0 + 4;
            foreach (ORTabPageButton item in _buttonList)
            {
                item.Size = new Size(btnwidth, item.Size.Height);
                item.Location = new Point(X + 1, Y);

                X = X + btnwidth;
            }

            // Read after the loop so it holds the computed width; every button got that width, and
            // the height taken is button 1's.
            _defaultBtnSize = orTabPageButton1.Size;
        }

        /// <summary>
        /// 外部のコントロールを追加
        /// </summary>
        /// <param name="ctrl"></param>
        public void AddControl(Control ctrl)
        {
            // Added to ControlPanel rather than to this control, so the hosted content sits above
            // the tab row and is not visited by Page_Click's scan of this.Controls.
            this.ControlPanel.Controls.Add(ctrl);
        }

        /// <summary>
        /// パネルのサイズを取得
        /// </summary>
        public Size GetPanelSize()
        {
            // Lets callers size their content to the area above the tabs.
            return this.ControlPanel.Size;
        }

        /// <summary>
        /// 指定された月のボタンの強調表示を解除
        /// </summary>
        /// <param name="list"></param>
        public void SetDefault(int[] list)
        {
            // Each month is matched against every button's Tag; a month with no matching tag, such
            // as 0 or 13, is skipped, and duplicates just clear the flag again. Only the flag
            // changes, so the colours update when the button next repaints.
            foreach (int month in list)
            {
                foreach (ORTabPageButton ctrl in _buttonList)
                {
                    int val = 0;

                    if (ctrl.Tag != null)
                    {
                        // The designer sets every Tag as a string; a non-string Tag would give
                        // null here and be skipped.
                        string data = ctrl.Tag as string;

                        if (!String.IsNullOrEmpty(data) && int.TryParse(data, out val) && val == month)
                        {
                            ctrl.IsSpecial = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定された月のボタン背景色を赤く強調表示
        /// </summary>
        /// <param name="list"></param>
        public void SetSPStatus(int[] list)
        {
            // Same matching as SetDefault but sets the highlight; a selected button keeps its
            // selected colours, because OnPaint checks selection before the highlight.
            foreach (int month in list)
            {
                foreach (ORTabPageButton ctrl in _buttonList)
                {
                    int val = 0;

                    if (ctrl.Tag != null)
                    {
                        string data = ctrl.Tag as string;

                        if (!String.IsNullOrEmpty(data) && int.TryParse(data, out val) && val == month)
                        {
                            ctrl.IsSpecial = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定された月のボタンをクリックして「アクティブ」にする
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        public int SelectMonth(int month)
        {
            // Stays 0 when no button's Tag equals the month, so the caller can tell that nothing
            // was selected.
            int clicked_month = 0;

            foreach (ORTabPageButton ctrl in _buttonList)
            {
                int val = 0;

                // Reads the Tag through ToString, so every button needs a non-null Tag; the
                // designer gives them "1" to "12".
                if (int.TryParse(ctrl.Tag.ToString(), out val) && val == month)
                {
                    // Runs the normal click path (OnClick, then Page_Click), which restyles the
                    // tabs and raises PageClicked as a mouse click would; the loop stops at the
                    // first match.
                    ctrl.PerformClick();

                    clicked_month = val;
                    break;
                }
            }

            return clicked_month;
        }

        /// <summary>
        /// 各月ごとのタブ(パネル)に遷移するボタンが押された時の処理
        /// 表示位置の調整と、タブ切り替えを行っている
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Page_Click(object sender, EventArgs e)
        {
            // The handler is wired only to ORTabPageButton instances, so the cast holds.
            ORTabPageButton btn = (ORTabPageButton)sender;
            btn.IsSelected = true;

            // Only a button at default size is grown, so clicking the tab that is already selected
            // does not grow it again. It widens by 4 px and moves 2 px left, overhanging each
            // neighbour by 2 px, grows 2 px downward, and BringToFront draws it over its
            // neighbours.
            if (btn.Size == this._defaultBtnSize)
            {
                btn.BringToFront();
                btn.Location = new Point(btn.Location.X - 2, btn.Location.Y);
                btn.Size = new Size(btn.Width + 4, btn.Height + 2);
            }

            int month = 0;

            // A Tag that does not parse falls back to month 1.
            if (!int.TryParse(btn.Tag.ToString(), out month))
                month = 1;

            // Scans this.Controls, not _buttonList, so every ORTabPageButton child of this control
            // is reset, while ControlPanel's children are not. Each other button is deselected
            // and, if enlarged, moved back 2 px and restored to default size, undoing the step
            // above.
            foreach (object item in this.Controls)
            {
                ORTabPageButton ctrl = item as ORTabPageButton;

                if (ctrl != null && (object)ctrl != (object)btn)
                {
                    ctrl.IsSelected = false;
                    if (ctrl.Size != this._defaultBtnSize)
                    {
                        ctrl.Location = new Point(ctrl.Location.X + 2, ctrl.Location.Y);
                        ctrl.Size = _defaultBtnSize;
                    }
                }
            }

            // Raised after the tabs are restyled, so handlers see the new selection.
            PageClick(month); //指定の月に対応する処理を呼び出し
        }

        #region Events
        /// <summary>
        /// 指定の月(パネル)が選択された時に呼び出される処理
        /// </summary>
        public event EventHandler<EventArgs_Int> PageClicked;

        /// <summary>
        /// The null check covers the case where nobody has subscribed.
        /// </summary>
        private void PageClick(int val)
        {
            if (PageClicked != null)
            { PageClicked(this, new EventArgs_Int(val)); }
        }

        #endregion
    }
}

namespace media_transporter2.GUI
{
    /// <summary>
    /// 月選択用のタブボタン
    /// </summary>
    public class ORTabPageButton : Button
    {
        #region fields

        /// <summary>
        /// Each pair is two tones: colour 1 fills the upper half and colour 2 the lower half. There
        /// are pairs for default, highlighted (IsSpecial) and selected, and the Set*Color methods
        /// replace them.
        /// </summary>
        Color _defaultColor1 = Color.FromArgb(237, 237, 237);
        Color _defaultColor2 = Color.FromArgb(208, 211, 212);

        Color _spColor1 = Color.FromArgb(250, 230, 230);
        Color _spColor2 = Color.FromArgb(220, 200, 200);

        Color _selectedColor1 = Color.FromArgb(255, 255, 255);
        Color _selectedColor2 = Color.FromArgb(255, 255, 255);

        /// <summary>
        /// Set by OnClick and Page_Click; in OnPaint it takes precedence over _isSpStatus.
        /// </summary>
        bool _isSelected;
        bool _isSpStatus = false;

        #endregion

        #region get/set

        /// <summary>
        /// Both setters only store the flag and request no repaint.
        /// </summary>
        public bool IsSpecial
        {
            get { return _isSpStatus; }
            set { _isSpStatus = value; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        #endregion

        #region method

        /// <summary>
        /// Returns true in every case; new colours apply at the next paint.
        /// </summary>
        public bool SetDefaultColor(Color color1, Color color2)
        {
            _defaultColor1 = color1;
            _defaultColor2 = color2;

            return true;
        }

        public bool SetSpStatusColor(Color color1, Color color2)
        {
            _spColor1 = color1;
            _spColor2 = color2;

            return true;
        }

        public bool SetSelectedColor(Color color1, Color color2)
        {
            _selectedColor1 = color1;
            _selectedColor2 = color2;

            return true;
        }

        #endregion

        #region override

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Brush color1;
            Brush color2;

            // Selected wins over highlighted, which wins over default.
            if (_isSelected)
            {
                color1 = new SolidBrush(_selectedColor1);
                color2 = new SolidBrush(_selectedColor2);
            }
            else
            {
                if (_isSpStatus)
                {
                    color1 = new SolidBrush(_spColor1);
                    color2 = new SolidBrush(_spColor2);
                }
                else
                {
                    color1 = new SolidBrush(_defaultColor1);
                    color2 = new SolidBrush(_defaultColor2);
                }
            }

            Brush hl_brsh = new SolidBrush(Color.FromArgb(184, 185, 190));
            Brush txt_brsh = new SolidBrush(this.ForeColor);

            // Each half is Height/2 + 1 tall and the lower one starts at Height/2, so the halves
            // overlap by one row and leave no gap. Example: with Height 23 the upper half covers
            // rows 0 to 11 and the lower half rows 11 to 22.
            pevent.Graphics.FillRectangle(color1, new Rectangle(0, 0, this.Width, (this.Height / 2) + 1));
            pevent.Graphics.FillRectangle(color2, new Rectangle(0, (this.Height / 2), this.Width, (this.Height / 2) + 1));

            Pen penHilight = new Pen(hl_brsh);

            // The top border is left out when selected; since init places the row at
            // ControlPanel's bottom edge, the selected tab stays open toward the panel.
            if (!this.IsSelected)
                pevent.Graphics.DrawLine(penHilight, new Point(0, 0), new Point(this.Width, 0)); 

            // Bottom, left and right borders; the -1 keeps the bottom and right lines inside the
            // control.
            pevent.Graphics.DrawLine(penHilight, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1)); 
            pevent.Graphics.DrawLine(penHilight, new Point(0, 0), new Point(0, this.Height)); 
            pevent.Graphics.DrawLine(penHilight, new Point(this.Width - 1, 0), new Point(this.Width - 1, this.Height)); 

            StringFormat format = new StringFormat();
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;

            // Text is centred both ways in ClientRectangle; base.OnPaint is never called, so the
            // stock button look is not drawn.
            pevent.Graphics.DrawString(this.Text, this.Font, txt_brsh, this.ClientRectangle, format);

            // Every brush, pen and string format made in this paint is disposed before returning.
            if (color1 != null) color1.Dispose();
            if (color2 != null) color2.Dispose();
            if (hl_brsh != null) hl_brsh.Dispose();
            if (txt_brsh != null) txt_brsh.Dispose();
            penHilight.Dispose();
            format.Dispose();
        }

        protected override void OnClick(EventArgs e)
        {
            // Marked selected before base.OnClick raises Click, so Click handlers such as
            // Page_Click already see IsSelected as true.
            if (!_isSelected)
                _isSelected = true;

            base.OnClick(e);
        }
        #endregion
    }
}
