/*
 * Base user control for wizard pages. EnterPage stores the shared button state object and the page
 * it came from. The page then raises events to ask the host to refresh its buttons or to switch to
 * a named page.
 */
using System;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    public class WizardPageBase : UserControl
    {
        public event EventHandler<UpdateButtonStateEventArgs> UpdateButtonState;
        public event EventHandler<MovePageRequestEventArgs> MovePageRequest;

        protected WizardButtonStates ButtonState;
        protected WizardPageBase PrevPage = null;

        public WizardPageBase()
            : base()
        {
        }

        public virtual void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            ButtonState = currentButtonState;
            PrevPage = prevPage;
        }

        /// <summary>
        /// Sends the object stored by EnterPage; before EnterPage runs, ButtonState is null, so the
        /// event carries a null States.
        /// </summary>
        protected void OnUpdateButtonState()
        {
            if (UpdateButtonState != null)
                UpdateButtonState(this, new UpdateButtonStateEventArgs(ButtonState));
        }

        /// <summary>
        /// The event is raised only when a handler is attached; with no handler, the request is
        /// silently dropped.
        /// </summary>
        protected void OnMovePageRequest(String pageName)
        {
            if (MovePageRequest != null)
                MovePageRequest(this, new MovePageRequestEventArgs(pageName));
        }

        /// <summary>
        /// The base versions throw NotImplementedException, so each page asked for these names must
        /// override them.
        /// </summary>
        public virtual String GetNextPageName() { throw new NotImplementedException(); }
        public virtual String GetBackPageName() { throw new NotImplementedException(); }

        /// <summary>
        /// ページの次へ...へをクリックした時
        /// </summary>
        public virtual Boolean OnNextPageButtonClick() { return true; }
        /// <summary>
        /// As with the Next click, the Back, Finish and Cancel hooks return true unless a page
        /// overrides them.
        /// </summary>
        public virtual Boolean OnBackPageButtonClick() { return true; }
        public virtual Boolean OnFinishButtonClick() { return true; }
        public virtual Boolean OnCancelButtonClick() { return true; }
    }
}
