/*
 * Turns the node list given to the constructor into checked rows each time the page is entered,
 * and keeps Finish enabled only while at least one row is checked. Each row carries its
 * StbNodeInfo in Tag, so Finish hands exactly the checked node objects to the project's
 * NodeManager. They go into the local node pool while record update events are held. Back is
 * chosen from the page that led here.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Wizard page that lists the devices the search or the verify page found, all checked;
    /// Finish adds the checked ones to the project.
    /// </summary>
    public class ResultListPage : WizardPageBase
    {
        Project myProject;
        List<StbNodeInfo> myNodeList;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView resultListView;
        private System.Windows.Forms.ColumnHeader macColumn;
        private System.Windows.Forms.ColumnHeader hostColumn;
        private System.Windows.Forms.ColumnHeader aliasColumn;
        private System.Windows.Forms.ColumnHeader modelColumn;

        public ResultListPage(List<StbNodeInfo> nodeList, Project project)
        {
            myProject = project;
            myNodeList = nodeList;

            InitializeComponent();

            macColumn.Text = Properties.Resources.Column_MacAddr;
            hostColumn.Text = Properties.Resources.Node_Property_HostName;
            aliasColumn.Text = Properties.Resources.Node_Property_Alias;
            modelColumn.Text = Properties.Resources.Node_Property_Model;
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);

            resultListView.BeginUpdate();
            // Clearing first keeps a second entry, after Back and a new search, from doubling the
            // rows.
            resultListView.Items.Clear();
            foreach (StbNodeInfo node in myNodeList)
            {
                // Leading spaces of the model are dropped for display only, so "  X1" shows as
                // "X1" while the node keeps its value.
                var item = new ListViewItem(new string[] { node.MacAddr.ToString(), node.HostName, node.Alias, node.Model.TrimStart(' ') });
                item.Tag = node;
                item.Checked = true;
                resultListView.Items.Add(item);
            }
            resultListView.EndUpdate();

            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            currentButtonState.NextButton = false;
            // All rows start checked, so Finish is on whenever the list has rows and off for an
            // empty list.
            currentButtonState.FinishButton = resultListView.CheckedItems.Count > 0;
            OnUpdateButtonState();
        }

        public override string GetBackPageName()
        {
            return GetBackPageName(PrevPage);
        }

        /// <summary>
        /// The page Back leads to from a page that follows the search or the verify page (this
        /// one and NotFoundPage).
        /// </summary>
        internal static string GetBackPageName(WizardPageBase prevPage)
        {
            // Typed hosts are shown again for editing; a search is chosen again from the first page.
            if (prevPage is StaticNodeVerifyPage)
            {
                return AddNodeDefines.Page_Manual;
            }
            return AddNodeDefines.Page_Method;
        }

        public override bool OnFinishButtonClick()
        {
            NodeManager nodeMgr = myProject.NodeMgr;

            // As PackageRegForm does, record update events are held while the checked nodes are
            // added one by one, and released after the last one.
            nodeMgr.SuspendRecordUpdateEvent(true);
            foreach (ListViewItem item in resultListView.CheckedItems)
            {
                nodeMgr.AddNode((StbNodeInfo)item.Tag, myProject.LocalNodePool);
            }
            nodeMgr.SuspendRecordUpdateEvent(false);

            return base.OnFinishButtonClick();
        }

        private void resultListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Without a button state there are no buttons to update, so the check change is
            // ignored.
            if (ButtonState == null) return;

            // Unchecking the last row disables Finish, and checking any row enables it again.
            ButtonState.FinishButton = resultListView.CheckedItems.Count > 0;
            OnUpdateButtonState();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.resultListView = new System.Windows.Forms.ListView();
            this.macColumn = new System.Windows.Forms.ColumnHeader();
            this.hostColumn = new System.Windows.Forms.ColumnHeader();
            this.aliasColumn = new System.Windows.Forms.ColumnHeader();
            this.modelColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.ResultListPage_Message;
            // 
            // resultListView
            // 
            this.resultListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.resultListView.CheckBoxes = true;
            this.resultListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.macColumn,
            this.hostColumn,
            this.aliasColumn,
            this.modelColumn});
            this.resultListView.FullRowSelect = true;
            this.resultListView.Location = new System.Drawing.Point(16, 40);
            this.resultListView.Name = "resultListView";
            this.resultListView.Size = new System.Drawing.Size(428, 196);
            this.resultListView.TabIndex = 0;
            this.resultListView.UseCompatibleStateImageBehavior = false;
            this.resultListView.View = System.Windows.Forms.View.Details;
            this.resultListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.resultListView_ItemChecked);
            // 
            // macColumn
            // 
            this.macColumn.Width = 120;
            // 
            // hostColumn
            // 
            this.hostColumn.Width = 110;
            // 
            // aliasColumn
            // 
            this.aliasColumn.Width = 110;
            // 
            // modelColumn
            // 
            this.modelColumn.Width = 80;
            // 
            // ResultListPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.resultListView);
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "ResultListPage";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
