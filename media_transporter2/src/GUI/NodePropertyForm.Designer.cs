namespace media_transporter2.GUI
{
    partial class NodePropertyForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodePropertyForm));
            this.CloseBtn = new System.Windows.Forms.Button();
            this.PropertyList = new System.Windows.Forms.DataGridView();
            this.Item_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OpenWeb_Btn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.PropertyList)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseBtn
            // 
            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // PropertyList
            // 
            this.PropertyList.AllowUserToAddRows = false;
            this.PropertyList.AllowUserToDeleteRows = false;
            this.PropertyList.AllowUserToResizeRows = false;
            resources.ApplyResources(this.PropertyList, "PropertyList");
            this.PropertyList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.PropertyList.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.PropertyList.BackgroundColor = System.Drawing.SystemColors.Window;
            this.PropertyList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.PropertyList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PropertyList.ColumnHeadersVisible = false;
            this.PropertyList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Item_Col,
            this.Value_Col});
            this.PropertyList.MultiSelect = false;
            this.PropertyList.Name = "PropertyList";
            this.PropertyList.RowHeadersVisible = false;
            this.PropertyList.RowTemplate.Height = 21;
            this.PropertyList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.PropertyList.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.PropertyList_CellBeginEdit);
            this.PropertyList.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.PropertyList_CellEndEdit);
            this.PropertyList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.PropertyList_CellFormatting);
            this.PropertyList.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.PropertyList_CellValidating);
            this.PropertyList.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.PropertyList_EditingControlShowing);
            this.PropertyList.DoubleClick += new System.EventHandler(this.PropertyList_DoubleClick);
            this.PropertyList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PropertyList_MouseClick);
            // 
            // Item_Col
            // 
            this.Item_Col.DataPropertyName = "ItemName";
            resources.ApplyResources(this.Item_Col, "Item_Col");
            this.Item_Col.Name = "Item_Col";
            this.Item_Col.ReadOnly = true;
            // 
            // Value_Col
            // 
            this.Value_Col.DataPropertyName = "Value";
            resources.ApplyResources(this.Value_Col, "Value_Col");
            this.Value_Col.Name = "Value_Col";
            // 
            // OpenWeb_Btn
            // 
            resources.ApplyResources(this.OpenWeb_Btn, "OpenWeb_Btn");
            this.OpenWeb_Btn.Name = "OpenWeb_Btn";
            this.OpenWeb_Btn.UseVisualStyleBackColor = true;
            this.OpenWeb_Btn.Click += new System.EventHandler(this.OpenWeb_Btn_Click);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ItemName";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Value";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // NodePropertyForm
            // 
            this.AcceptButton = this.CloseBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = media_transporter2.Properties.Settings.Default.MainControlColor;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OpenWeb_Btn);
            this.Controls.Add(this.PropertyList);
            this.Controls.Add(this.CloseBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NodePropertyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.NodePropertyForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.PropertyList)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.DataGridView PropertyList;
        private System.Windows.Forms.Button OpenWeb_Btn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Item_Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value_Col;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    }
}
