namespace media_transporter2.GUI
{
    partial class LoginForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LoginForm ) );
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.passwordBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.savePasswordCheck = new System.Windows.Forms.CheckBox();
            this.nodeListView = new System.Windows.Forms.ListView();
            this.colIcon = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colMacAddr = new System.Windows.Forms.ColumnHeader();
            this.colHostname = new System.Windows.Forms.ColumnHeader();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.skipBtn = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources( this.okButton, "okButton" );
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler( this.okButton_Click );
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources( this.cancelButton, "cancelButton" );
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources( this.label1, "label1" );
            this.label1.Name = "label1";
            // 
            // passwordBox
            // 
            resources.ApplyResources( this.passwordBox, "passwordBox" );
            this.passwordBox.Name = "passwordBox";
            this.passwordBox.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            resources.ApplyResources( this.label2, "label2" );
            this.label2.Name = "label2";
            // 
            // savePasswordCheck
            // 
            resources.ApplyResources( this.savePasswordCheck, "savePasswordCheck" );
            this.savePasswordCheck.Name = "savePasswordCheck";
            this.savePasswordCheck.UseVisualStyleBackColor = true;
            // 
            // nodeListView
            // 
            this.nodeListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
                this.colIcon,
                this.colName,
                this.colMacAddr,
                this.colHostname} );
            this.nodeListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            resources.ApplyResources( this.nodeListView, "nodeListView" );
            this.nodeListView.Name = "nodeListView";
            this.nodeListView.UseCompatibleStateImageBehavior = false;
            this.nodeListView.View = System.Windows.Forms.View.Details;
            // 
            // colIcon
            // 
            resources.ApplyResources( this.colIcon, "colIcon" );
            // 
            // colName
            // 
            resources.ApplyResources( this.colName, "colName" );
            // 
            // colMacAddr
            // 
            resources.ApplyResources( this.colMacAddr, "colMacAddr" );
            // 
            // colHostname
            // 
            resources.ApplyResources( this.colHostname, "colHostname" );
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add( this.label2 );
            this.groupBox1.Controls.Add( this.passwordBox );
            this.groupBox1.Controls.Add( this.savePasswordCheck );
            this.groupBox1.Controls.Add( this.okButton );
            resources.ApplyResources( this.groupBox1, "groupBox1" );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // skipBtn
            // 
            resources.ApplyResources( this.skipBtn, "skipBtn" );
            this.skipBtn.Name = "skipBtn";
            this.skipBtn.UseVisualStyleBackColor = true;
            this.skipBtn.Click += new System.EventHandler( this.skipBtn_Click );
            // 
            // LoginForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Properties.Settings.Default.MainControlColor;
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add( this.skipBtn );
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add( this.nodeListView );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.cancelButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox passwordBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox savePasswordCheck;
        private System.Windows.Forms.ListView nodeListView;
        private System.Windows.Forms.ColumnHeader colIcon;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colHostname;
        private System.Windows.Forms.ColumnHeader colMacAddr;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button skipBtn;
    }
}
