using media_transporter2.DataStructure;
using media_transporter2.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 項目(プログラム/タイムテーブル/パッケージ)の一覧と、作成・削除・名前変更ボタンを持つパネル
    /// Rows follow the enumeration order of the data source; each button hands the work to the
    /// callbacks of the owning panel and then reloads the list from the source.
    /// </summary>
    public class CommonItemListView : UserControl
    {
        private Label ListNameLabel;
        private DataGridView ItemGrid;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn EditingColumn;
        private DataGridViewImageColumn IconColumn;
        private FlowLayoutPanel ButtonPanel;
        private Button Create_Btn;
        private Button Delete_Btn;
        private Button Rename_Btn;
        private Button Option_Btn;

        private IEnumerable<RecordBase> dataSource;
        private Func<RecordBase> createItem;
        private Func<int, bool> removeItem;
        private Func<int, string, bool> renameItem;
        private Func<bool> canChangeItem;
        private Func<int, Image> getIcon;

        // The id whose row was last selected, so that a refused change can be put back.
        private int currentId = -1;
        // Set while the list itself changes the selection, so that no callback runs.
        private bool updating;
        private bool itemEditing;

        public event EventHandler ItemSelectionChanged;

        public CommonItemListView()
        {
            InitializeComponent();
            InitializeButtonNames(Resources.Button_Create, Resources.Button_Delete, Resources.Button_Rename);
        }

        public string ListName
        {
            set { ListNameLabel.Text = value; }
        }

        /// <summary>
        /// 選択中の項目のID。選択がなければ -1
        /// While the owner is asked whether the selection may change, this is still the row it has.
        /// </summary>
        public int SelectedId
        {
            get { return currentId; }
        }

        /// <summary>
        /// 選択中の項目が編集中(未保存)かどうか。編集中は項目に印を付ける
        /// </summary>
        public bool ItemEditing
        {
            get { return itemEditing; }
            set
            {
                itemEditing = value;
                foreach (DataGridViewRow row in ItemGrid.Rows)
                {
                    row.Cells[EditingColumn.Index].Value = (itemEditing && (int)row.Tag == currentId) ? "*" : string.Empty;
                }
            }
        }

        public bool OptionButtonEnable
        {
            set { Option_Btn.Enabled = value; }
        }

        public int RowHeight
        {
            set
            {
                ItemGrid.RowTemplate.Height = value;
                foreach (DataGridViewRow row in ItemGrid.Rows)
                {
                    row.Height = value;
                }
            }
        }

        public void InitializeButtonNames(string createName, string deleteName, string renameName)
        {
            Create_Btn.Text = createName;
            Delete_Btn.Text = deleteName;
            Rename_Btn.Text = renameName;
        }

        public void SetupOptionalButton(string name, EventHandler handler, bool visible)
        {
            Option_Btn.Text = name;
            Option_Btn.Click += handler;
            Option_Btn.Visible = visible;
        }

        public void SetCallbacks(Func<RecordBase> create, Func<int, bool> remove, Func<int, string, bool> rename, Func<bool> canChange)
        {
            createItem = create;
            removeItem = remove;
            renameItem = rename;
            canChangeItem = canChange;
        }

        /// <summary>
        /// 一覧の元データを設定する。マネージャの場合は更新通知で一覧を読み直す
        /// </summary>
        public void SetDataSource(IEnumerable<RecordBase> source)
        {
            dataSource = source;
            var manager = source as ManagerBase;
            if (manager != null)
            {
                manager.RecordUpdateEvent += (sender, e) =>
                {
                    // Reloaded after the event that changed the record (e.g. a rename committed
                    // with Enter, while the grid still handles the key).
                    if (IsHandleCreated)
                    {
                        BeginInvoke((MethodInvoker)Reload);
                    }
                    else
                    {
                        Reload();
                    }
                };
            }
            Reload();
            // The first row is selected at the start, as after a deletion.
            SelectRow(ItemGrid.Rows.Count > 0 ? (int)ItemGrid.Rows[0].Tag : -1);
        }

        /// <summary>
        /// アイコン列を追加する。幅 0 はアイコンに合わせる
        /// </summary>
        public void AddIconColumn(Func<int, Image> iconGetter, int columnIndex, int width)
        {
            getIcon = iconGetter;
            IconColumn.Visible = true;
            IconColumn.DisplayIndex = Math.Min(columnIndex, ItemGrid.Columns.Count - 1);
            if (width > 0)
            {
                IconColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                IconColumn.Width = width;
            }
            Reload();
        }

        public int GetEditingColumnSize()
        {
            return EditingColumn.Width;
        }

        public void SetEditingColumnSize(int size)
        {
            EditingColumn.Width = size;
        }

        /// <summary>
        /// 元データから一覧を作り直す。選択中の項目はそのまま選択しておく
        /// </summary>
        private void Reload()
        {
            if (dataSource == null)
            {
                return;
            }
            updating = true;
            ItemGrid.Rows.Clear();
            var records = dataSource.ToList();
            for (int i = 0; i < records.Count; i++)
            {
                int index = ItemGrid.Rows.Add();
                var row = ItemGrid.Rows[index];
                row.Tag = records[i].Id;
                row.Height = ItemGrid.RowTemplate.Height;
                row.Cells[NameColumn.Index].Value = records[i].Name;
                row.Cells[EditingColumn.Index].Value = (itemEditing && records[i].Id == currentId) ? "*" : string.Empty;
                row.Cells[IconColumn.Index].Value = (getIcon != null) ? getIcon(i) : null;
            }
            updating = false;
            SelectRow(currentId, false);
        }

        /// <summary>
        /// IDの行を選択する(-1 は選択なし)。notify の場合、選択が変われば ItemSelectionChanged を通知する
        /// </summary>
        private void SelectRow(int id, bool notify = true)
        {
            updating = true;
            ItemGrid.ClearSelection();
            var row = ItemGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (int)r.Tag == id);
            if (row != null)
            {
                row.Selected = true;
                ItemGrid.CurrentCell = row.Cells[NameColumn.Index];
            }
            updating = false;

            int newId = (row != null) ? id : -1;
            if (notify || newId != currentId)
            {
                currentId = newId;
                ItemEditing = false;
                if (ItemSelectionChanged != null)
                {
                    ItemSelectionChanged(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The owners join the list after SetDataSource: they hear of its row once it is shown.
            SelectRow(currentId);
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            // Mono's grid rebinds when the list moves to another parent (as when the main window
            // changes screens) and selects its first row then; the selection is kept instead.
            updating = true;
            base.OnBindingContextChanged(e);
            updating = false;
            SelectRow(currentId, false);
        }

        private void ItemGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Mono's grid clears its selection before it selects the clicked row: only a selected row counts.
            if (updating || ItemGrid.SelectedRows.Count == 0 || (int)ItemGrid.SelectedRows[0].Tag == currentId)
            {
                return;
            }
            int newId = (int)ItemGrid.SelectedRows[0].Tag;
            // The owner may refuse the change (e.g. unsaved edits kept by Cancel): the row that
            // was selected is selected again.
            if (canChangeItem != null && !canChangeItem())
            {
                SelectRow(currentId, false);
                return;
            }
            SelectRow(newId);
        }

        private void Create_Btn_Click(object sender, EventArgs e)
        {
            if (createItem == null || (canChangeItem != null && !canChangeItem()))
            {
                return;
            }
            var record = createItem();
            if (record != null)
            {
                Reload();
                SelectRow(record.Id);
            }
        }

        private void Delete_Btn_Click(object sender, EventArgs e)
        {
            int id = SelectedId;
            if (removeItem == null || id < 0)
            {
                return;
            }
            if (removeItem(id))
            {
                currentId = -1;
                Reload();
                SelectRow(ItemGrid.Rows.Count > 0 ? (int)ItemGrid.Rows[0].Tag : -1);
            }
        }

        private void Rename_Btn_Click(object sender, EventArgs e)
        {
            if (renameItem == null || ItemGrid.SelectedRows.Count == 0)
            {
                return;
            }
            NameColumn.ReadOnly = false;
            ItemGrid.CurrentCell = ItemGrid.SelectedRows[0].Cells[NameColumn.Index];
            ItemGrid.BeginEdit(true);
        }

        private void ItemGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            NameColumn.ReadOnly = true;
            int id = (int)ItemGrid.Rows[e.RowIndex].Tag;
            var newName = ItemGrid.Rows[e.RowIndex].Cells[NameColumn.Index].Value as string;
            var oldName = dataSource.First(r => r.Id == id).Name;
            // The stored name is shown again after the owner has accepted or refused the new one.
            if (!string.IsNullOrEmpty(newName) && newName != oldName)
            {
                renameItem(id, newName);
            }
            BeginInvoke((MethodInvoker)Reload);
        }

        private void InitializeComponent()
        {
            this.ListNameLabel = new Label();
            this.ItemGrid = new DataGridView();
            this.NameColumn = new DataGridViewTextBoxColumn();
            this.EditingColumn = new DataGridViewTextBoxColumn();
            this.IconColumn = new DataGridViewImageColumn();
            this.ButtonPanel = new FlowLayoutPanel();
            this.Create_Btn = new Button();
            this.Delete_Btn = new Button();
            this.Rename_Btn = new Button();
            this.Option_Btn = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.ItemGrid)).BeginInit();
            this.ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListNameLabel
            // 
            this.ListNameLabel.Dock = DockStyle.Top;
            this.ListNameLabel.Height = 20;
            this.ListNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.NameColumn.ReadOnly = true;
            // 
            // EditingColumn
            // 
            this.EditingColumn.ReadOnly = true;
            this.EditingColumn.Width = 20;
            // 
            // IconColumn
            // 
            this.IconColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.IconColumn.ImageLayout = DataGridViewImageCellLayout.Zoom;
            this.IconColumn.ReadOnly = true;
            this.IconColumn.Visible = false;
            // 
            // ItemGrid
            // 
            this.ItemGrid.AllowUserToAddRows = false;
            this.ItemGrid.AllowUserToDeleteRows = false;
            this.ItemGrid.AllowUserToResizeRows = false;
            this.ItemGrid.BackgroundColor = SystemColors.Window;
            this.ItemGrid.ColumnHeadersVisible = false;
            this.ItemGrid.Columns.AddRange(new DataGridViewColumn[] { this.IconColumn, this.NameColumn, this.EditingColumn });
            this.ItemGrid.Dock = DockStyle.Fill;
            this.ItemGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.ItemGrid.MultiSelect = false;
            this.ItemGrid.RowHeadersVisible = false;
            this.ItemGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ItemGrid.SelectionChanged += new EventHandler(this.ItemGrid_SelectionChanged);
            this.ItemGrid.CellEndEdit += new DataGridViewCellEventHandler(this.ItemGrid_CellEndEdit);
            // 
            // Create_Btn, Delete_Btn, Rename_Btn, Option_Btn
            // 
            foreach (var button in new[] { this.Create_Btn, this.Delete_Btn, this.Rename_Btn, this.Option_Btn })
            {
                button.AutoSize = true;
                button.UseVisualStyleBackColor = true;
            }
            this.Option_Btn.Visible = false;
            this.Create_Btn.Click += new EventHandler(this.Create_Btn_Click);
            this.Delete_Btn.Click += new EventHandler(this.Delete_Btn_Click);
            this.Rename_Btn.Click += new EventHandler(this.Rename_Btn_Click);
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.AutoSize = true;
            this.ButtonPanel.Dock = DockStyle.Bottom;
            this.ButtonPanel.Controls.AddRange(new Control[] { this.Create_Btn, this.Delete_Btn, this.Rename_Btn, this.Option_Btn });
            // 
            // CommonItemListView
            // 
            this.Controls.Add(this.ItemGrid);
            this.Controls.Add(this.ButtonPanel);
            this.Controls.Add(this.ListNameLabel);
            // The owners size the list to the panel that holds it; it keeps filling that panel
            // when the panel is resized (e.g. the timetable editor inside the Schedule screen's tab).
            this.Dock = DockStyle.Fill;
            this.Name = "CommonItemListView";
            ((System.ComponentModel.ISupportInitialize)(this.ItemGrid)).EndInit();
            this.ButtonPanel.ResumeLayout(false);
            this.ButtonPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
