/*
 * Shows a modal dialog that walks the user through adding nodes by swapping one page at a time
 * into a panel. Every page is built once in the constructor and keyed by the name strings in
 * AddNodeDefines. Five of the pages receive the same NodeList instance and project, so data
 * gathered on one page is visible on later ones. Pages drive the form through two events:
 * UpdateButtonState sets the buttons, and MovePageRequest jumps to a named page. Each button
 * handler first calls the current page and stops there if that call returns false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using media_transporter2.DataStructure;
using System.Resources;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Plain pair of a MAC address string and an IP address or host name; nothing here checks
    /// either value.
    /// </summary>
    public class MacHostPair
    {
        public string MacAddress { get; set; }

        public string IpOrHost { get; set; }

        public MacHostPair(string mac, string iph)
        {
            MacAddress = mac;
            IpOrHost = iph;
        }
    }

    /// <summary>
    /// Keys into WizardPages; any name passed to MoveToPage must match a key added in the
    /// AddNodeWizard constructor, or the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public static class AddNodeDefines
    {
        public static readonly string Page_Debug = "Debug";
        public static readonly string Page_Method = "Method";

        public static readonly string Page_Import = "Import";

        public static readonly string Page_Manual = "Manual";

        public static readonly string Page_Verify = "StVerify";

        public static readonly string Page_Search = "Searching";

        public static readonly string Page_Result = "Result";

        public static readonly string Page_None = "NotFound";

        public static readonly string Page_ManualMacEdit = "ManualMac";
    }

    public class AddNodeWizard : Form
    {
        private Project myProject;


        /// <summary>
        /// The same page instance is shown again on each visit to its name, so a page is not
        /// rebuilt when the user returns to it.
        /// </summary>
        protected Dictionary<string, WizardPageBase> WizardPages;

        /// <summary>
        /// Name of the page now in wizardPanel; it stays null until the first MoveToPage call
        /// completes.
        /// </summary>
        protected string CurrentPageName;

        /// <summary>
        /// A single WizardButtonStates object handed to every page as it is entered.
        /// </summary>
        protected WizardButtonStates CurrentButtonState;

        /// <summary>
        /// One list shared by reference with every page that takes it, so they all read and change
        /// the same node entries.
        /// </summary>
        protected List<StbNodeInfo> NodeList;


        /// <summary>
        /// Set by WizardFormBase_UpdateButtonState; it decides whether nextfinishBtn acts as Finish
        /// or as Next.
        /// </summary>
        private bool isFinishPage;

        private bool disposed;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button nextfinishBtn;
        private System.Windows.Forms.Panel wizardPanel;
        private System.Windows.Forms.Button backBtn;
        private System.Windows.Forms.Button cancelBtn;

        public AddNodeWizard(Project project)
        {
            this.myProject = project;

            this.NodeList = new List<StbNodeInfo>();
            this.CurrentButtonState = new WizardButtonStates();

            this.WizardPages = new Dictionary<string, WizardPageBase>();
            this.WizardPages.Add(AddNodeDefines.Page_Method, new MethodSelectPage(this.NodeList));
            this.WizardPages.Add(AddNodeDefines.Page_Search, new SearchingPage(this.NodeList, this.myProject));
            this.WizardPages.Add(AddNodeDefines.Page_Verify, new StaticNodeVerifyPage(this.NodeList, this.myProject));
            this.WizardPages.Add(AddNodeDefines.Page_Manual, new ManualListPage());
            this.WizardPages.Add(AddNodeDefines.Page_Import, new FileImportPage(this.NodeList, this.myProject));
            this.WizardPages.Add(AddNodeDefines.Page_Debug, new DebugNodePage(this.myProject.NodeMgr));
            this.WizardPages.Add(AddNodeDefines.Page_Result, new ResultListPage(this.NodeList, this.myProject));
            this.WizardPages.Add(AddNodeDefines.Page_None, new NotFoundPage());
            this.WizardPages.Add(AddNodeDefines.Page_ManualMacEdit, new ManualMacEdit(this.myProject));


            // Must run before MoveToPage, which needs wizardPanel to exist.
            this.InitializeComponent();


            // Main language Setting
            this.cancelBtn.Text = Properties.Resources.Button_Cancel;
            this.backBtn.Text = Properties.Resources.Button_Wizard_Back;
            this.nextfinishBtn.Text = Properties.Resources.Button_Wizard_Next;

            this.MoveToPage(AddNodeDefines.Page_Method); // 첫 페이지 로딩 시키는 구간.
        }

        /// <summary>
        /// Unhooks and removes the leaving page, then adds and hooks the entering one. EnterPage
        /// receives the shared button state and the leaving page, which is null on the first call.
        /// </summary>
        protected void MoveToPage(string pageName)
        {
            WizardPageBase exitPage = null;

            // An empty panel marks the first call, when CurrentPageName is still null and would
            // throw if used as a dictionary key.
            if (this.wizardPanel.Controls.Count > 0)
            {
                exitPage = this.WizardPages[this.CurrentPageName];
                // Unsubscribing stops a page that is no longer shown from changing the buttons or
                // moving the wizard.
                exitPage.UpdateButtonState -= this.WizardFormBase_UpdateButtonState;
                exitPage.MovePageRequest -= this.WizardFormBase_MovePageRequest;
                this.wizardPanel.Controls.Clear();
            }

            WizardPageBase enterPage = this.WizardPages[pageName];
            this.wizardPanel.Controls.Add(enterPage);

            // Handlers are attached before EnterPage runs, so any button update the page raises
            // while entering reaches the form.
            enterPage.UpdateButtonState += this.WizardFormBase_UpdateButtonState;
            enterPage.MovePageRequest += this.WizardFormBase_MovePageRequest;

            enterPage.EnterPage(this.CurrentButtonState, exitPage);

            this.CurrentPageName = pageName;
        }

        private void WizardFormBase_MovePageRequest(object sender, MovePageRequestEventArgs e)
        {
            this.MoveToPage(e.PageName);
        }


        /// <summary>
        /// Finish wins over Next. With FinishButton and NextButton both true, the button reads
        /// Finish and isFinishPage becomes true.
        /// </summary>
        private void WizardFormBase_UpdateButtonState(object sender, UpdateButtonStateEventArgs e)
        {
            this.cancelBtn.Enabled = e.States.CancelButton;
            if (e.States.FinishButton) // 전이 finish
            {
                this.nextfinishBtn.Enabled = true;
                this.nextfinishBtn.Text = Properties.Resources.Button_Wizard_Finish;
                this.isFinishPage = true;
            }
            else if (e.States.NextButton) // 전부 Next임.
            {
                this.nextfinishBtn.Enabled = true;
                this.nextfinishBtn.Text = Properties.Resources.Button_Wizard_Next;
                this.isFinishPage = false;
            }
            else // 둘다 false인 경우
            {
                // In this case the button is only disabled; its text and isFinishPage keep their
                // last values.
                this.nextfinishBtn.Enabled = false;
            }

            this.backBtn.Enabled = e.States.BackButton;
        }


        /// <summary>
        /// The page can refuse by returning false; otherwise it names the page to go back to.
        /// </summary>
        protected void OnBackButtonClick(object sender, EventArgs e)
        {
            if(this.WizardPages[this.CurrentPageName].OnBackPageButtonClick() == false)
                return;

            this.MoveToPage(this.WizardPages[this.CurrentPageName].GetBackPageName());
        }

        /// <summary>
        /// The Cancel result is set only when the current page's handler returns true.
        /// </summary>
        protected void OnCancelButtonClick(object sender, EventArgs e)
        {
            if (this.WizardPages[this.CurrentPageName].OnCancelButtonClick() == false)
                return;

            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// One button serves as both Next and Finish, chosen by isFinishPage. Finish sets OK, and
        /// Next moves to the page that the current page names.
        /// </summary>
        protected void OnFinishButtonClick(object sender, EventArgs e)
        {
            if(this.isFinishPage == true)
            {
                if (this.WizardPages[this.CurrentPageName].OnFinishButtonClick() == false)
                    return;

                this.DialogResult = DialogResult.OK;
            }
            else
            {
                if (this.WizardPages[this.CurrentPageName].OnNextPageButtonClick() == false)
                    return;

                this.MoveToPage(this.WizardPages[this.CurrentPageName].GetNextPageName());
            }

        }

        /// <summary>
        /// Pages not in the panel are not child controls of the form, so they are disposed here
        /// explicitly. The disposed flag makes any later call return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.disposed == true)
                return;

            if (disposing == true)
            {
                if (this.components != null)
                    this.components.Dispose();

                foreach (var item in this.WizardPages)
                {
                    item.Value.Dispose();
                }

            }

            base.Dispose(disposing);
            this.disposed = true;
        }

        /// <summary>
        /// Wires each button's Click handler and makes nextfinishBtn the AcceptButton and cancelBtn
        /// the CancelButton, so Enter and Escape reach the same handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNodeWizard));
            this.nextfinishBtn = new System.Windows.Forms.Button();
            this.wizardPanel = new System.Windows.Forms.Panel();
            this.backBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nextfinishBtn
            // 
            resources.ApplyResources(this.nextfinishBtn, "nextfinishBtn");
            this.nextfinishBtn.Name = "nextfinishBtn";
            this.nextfinishBtn.UseVisualStyleBackColor = true;
            this.nextfinishBtn.Click += new System.EventHandler(this.OnFinishButtonClick);
            // 
            // wizardPanel
            // 
            resources.ApplyResources(this.wizardPanel, "wizardPanel");
            this.wizardPanel.Name = "wizardPanel";
            // 
            // backBtn
            // 
            resources.ApplyResources(this.backBtn, "backBtn");
            this.backBtn.Name = "backBtn";
            this.backBtn.UseVisualStyleBackColor = true;
            this.backBtn.Click += new System.EventHandler(this.OnBackButtonClick);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // AddNodeWizard
            // 
            this.AcceptButton = this.nextfinishBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = media_transporter2.Properties.Settings.Default.MainControlColor;
            this.CancelButton = this.cancelBtn;
            this.Controls.Add(this.backBtn);
            this.Controls.Add(this.wizardPanel);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.nextfinishBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddNodeWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }


    }
}
