/*
 * Explains to the user why a deletion was refused by filling a message label and a one-column list
 * with the names of whatever still depends on the chosen item. Each SetDialogLayout overload sets
 * the message from CreateDeleteFailureText and fills the list. All but the multi-file overload
 * look the dependents up through the Project given to the constructor. One overload must be called
 * after construction and before the form is shown, or the label and list stay as the designer left
 * them.
 */
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    /// リソース(source/program/timetable/package)が削除できないことをユーザに伝えるダイアログ
    /// </summary>
    public class DeleteFailureDialog : Form
    {
        /// <summary>
        /// Project whose managers the layout overloads query; set once in the constructor and read
        /// by every overload except the multi-file one.
        /// </summary>
        Project myProject;

        private IContainer components;
        private Label MessageLabel;
        private ListView ItemListView;
        private Label SubMessageLabel;
        private Button OK_Btn;
        private ColumnHeader columnHeader1;

        public DeleteFailureDialog(Project project)
        {
            myProject = project;
            InitializeComponent();
            // Set after InitializeComponent, because the list's size is only known once resources
            // are applied; SetListViewItems_forMulti later resizes the column to its content.
            columnHeader1.Width = (int)(ItemListView.Width * 0.9);  //the value is an adjustment value
        }

        //一つのソースファイルの削除に関する警告文 SourceFile --> Program
        public void SetDialogLayout(SourceFile sourceFile)
        {
            var list = new List<string>();

            this.MessageLabel.Text = CreateDeleteFailureText.SourceContents_Single_Msg(sourceFile);

            // Programs that use this source file's Id are what block the deletion, so their names
            // fill the list.
            var programs = myProject.ProgramMgr.SearchUsingProgramsBySourceID(sourceFile.Id);

            list.AddRange((from p in programs select p.Name));

            SetListViewItems_forMulti(list);
        }

        //複数のソースファイルの削除に関する警告文 SourceFile[] --> Program
        public void SetDialogLayout(List<SourceFile> sourceFileList)
        {
            // A one-element list goes to the single-file overload, so the user sees the specific
            // message and the blocking programs rather than just the file name.
            if (sourceFileList.Count == 1) { SetDialogLayout(sourceFileList[0]); return; }
            var list = new List<string>();

            this.MessageLabel.Text = CreateDeleteFailureText.SourceContents_Multi_Msg();

            foreach (SourceFile sf in sourceFileList)
            {
                // Only the file-name part is shown, e.g. a Name of C:\media\a.mp4 is listed as
                // a.mp4.
                var name = System.IO.Path.GetFileName(sf.Name);
                list.Add(name);
            }
            SetListViewItems_forMulti(list);
        }

        //Program --> Timetable
        public void SetDialogLayout(ContentsProgram program)
        {
            var list = new List<string>();

            MessageLabel.Text = CreateDeleteFailureText.Program_Single_Msg(program);

            // Timetables that use this program's Id are what block its deletion.
            var timetables = myProject.TimetableMgr.SearchUsingTimetables(program.Id);
            list.AddRange((from p in timetables select p.Name));

            SetListViewItems_forMulti(list);
        }

        //Timetable --> Package
        public void SetDialogLayout(Timetable ttable)
        {
            var list = new List<string>();

            MessageLabel.Text = CreateDeleteFailureText.Timetable_Single_Msg(ttable);

            var packs = myProject.PackageMgr.SearchUsingPackages(ttable.Id);
            list.AddRange((from p in packs select p.Name));

            SetListViewItems_forMulti(list);
        }

        //Package --> Node(s)
        public void SetDialogLayout(Package pack)
        {
            MessageLabel.Text = CreateDeleteFailureText.Package_Single_Msg(pack);

            // Nodes with this package attached are listed as "Alias (MAC)"; the query runs when
            // ToList is called.
            var list = from node in myProject.NodeMgr.Nodes
                       where node.AttachedPackageId == pack.Id
                       select string.Format("{0} ({1})", node.Alias, node.MacAddr.ToString());

            SetListViewItems_forMulti(list.ToList());
        }

        //Add items to ListView
        private void SetListViewItems_forSingle(List<string> strList)
        {
            //restricts the maximun number of items in ListView.
            var numOfProxItems = 0;
            ItemListView.Items.Clear();
            // Entries beyond ten are counted, e.g. 15 entries give numOfProxItems 5.
            if (strList.Count > 10)
            {
                numOfProxItems = strList.Count - 10;
            }

            foreach (var s in strList)
            {
                var item = new ListViewItem();
                item.Text = s;
                ItemListView.Items.Add(item);
                // Checked after each add, so the loop stops once the tenth item is in the list.
                if (ItemListView.Items.Count >= 10) break;
            }

            //"and 5.. have not been displayed."
            if (numOfProxItems > 0)
            {
                // The hidden count is reported in SubMessageLabel through a resource format
                // string, e.g. 5 for 15 entries.
                var addStr = string.Format(Resources.DelFailTxt_SubMsg, numOfProxItems.ToString());
                this.SubMessageLabel.Text = addStr;
            }
        }

        //Add items to ListView
        private void SetListViewItems_forMulti(List<string> strList)
        {
            // Clearing first keeps a second layout call from appending to the previous list; this
            // method shows every entry with no cap.
            ItemListView.Items.Clear();
            foreach (var s in strList)
            {
                var item = new ListViewItem();
                item.Text = s;
                this.ItemListView.Items.Add(item);
            }
            // A width of -1 makes the ListView size the column to its longest item.
            ItemListView.Columns[0].Width = -1;
        }

        /// <summary>
        /// Also reached by pressing Enter, since OK_Btn is the form's AcceptButton.
        /// </summary>
        private void OK_Btn_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, positions and sizes come from the form's resources; the header is hidden and
        /// Details view is used, so the list reads as plain rows.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeleteFailureDialog));
            this.MessageLabel = new Label();
            this.ItemListView = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.SubMessageLabel = new Label();
            this.OK_Btn = new Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            resources.ApplyResources(this.MessageLabel, "MessageLabel");
            this.MessageLabel.Name = "MessageLabel";
            // 
            // ItemListView
            // 
            resources.ApplyResources(this.ItemListView, "ItemListView");
            this.ItemListView.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
            this.ItemListView.HeaderStyle = ColumnHeaderStyle.None;
            this.ItemListView.Name = "ItemListView";
            this.ItemListView.UseCompatibleStateImageBehavior = false;
            this.ItemListView.View = View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // SubMessageLabel
            // 
            resources.ApplyResources(this.SubMessageLabel, "SubMessageLabel");
            this.SubMessageLabel.Name = "SubMessageLabel";
            // 
            // OK_Btn
            // 
            resources.ApplyResources(this.OK_Btn, "OK_Btn");
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // DeleteFailureDialog
            // 
            this.AcceptButton = this.OK_Btn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.SubMessageLabel);
            this.Controls.Add(this.ItemListView);
            this.Controls.Add(this.MessageLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteFailureDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
