/*
 * Image button that flips between the Library_H and Library_S image sets on each click, tracking
 * which set is shown in a private flag.
 */
using System;

namespace media_transporter2.GUI.ProgramPage.Items
{
    class LibraryButton : ORButton
    {
        /// <summary>
        /// True while the H set is shown; no set is applied until one of the two setters runs.
        /// </summary>
        private bool _checked = false;

        public LibraryButton()
            : base()
        {
        }

        /// <summary>
        /// Images are swapped before base.OnClick raises Click, so Click handlers already see the
        /// new set.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (_checked == true)
            {
                this.SetHideImage();
            }
            else
            {
                this.SetShowImage();
            }

            base.OnClick(e);
        }

        /// <summary>
        /// Replaces all five images and calls Refresh so the change shows at once. Calling it
        /// directly also updates the flag, so the next click switches to the other set.
        /// </summary>
        public void SetShowImage()
        {
            _checked = true;

            this.CurrentImage = Properties.Resources.Library_H_Enable;
            this.EnableImage = Properties.Resources.Library_H_Enable;
            this.DisableImage = Properties.Resources.Library_H_Disable;
            this.ClickedImage = Properties.Resources.Library_H_Click;
            this.EnterImage = Properties.Resources.Library_H_Over;

            this.Refresh();
        }
        public void SetHideImage()
        {
            _checked = false;
            this.CurrentImage = Properties.Resources.Library_S_Enable;
            this.EnableImage = Properties.Resources.Library_S_Enable;
            this.DisableImage = Properties.Resources.Library_S_Disable;
            this.ClickedImage = Properties.Resources.Library_S_Click;
            this.EnterImage = Properties.Resources.Library_S_Over;
            this.Refresh();
        }
    }
}
