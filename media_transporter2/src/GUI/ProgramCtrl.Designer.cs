namespace media_transporter2.GUI
{
    partial class ProgramCtrl
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            _myProject.ConvertCFMgr.CompleteFileEncode -= ConvertCFMgr_CompleteFileEncode;
            _myProject.ConvertCFMgr.CompleteConvertProcessEvent -= ConvertCFMgr_CompleteFileEncode;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramCtrl));
            this.SLMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SLMenu_Regist = new System.Windows.Forms.ToolStripMenuItem();
            this.SLMenu_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PLMenu_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_Up = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_Down = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_Property = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_View = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.PLMenu_Reconvert = new System.Windows.Forms.ToolStripMenuItem();
            this.PLContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PLMenu_File = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_TextScroll = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_PictureScroll = new System.Windows.Forms.ToolStripMenuItem();
            this.PLMenu_WebPage = new System.Windows.Forms.ToolStripMenuItem();
            this.SL_StateChange_Button = new media_transporter2.GUI.ProgramPage.Items.LibraryButton();
            this.SaveBtn = new System.Windows.Forms.Button();
            this.Library_Label = new System.Windows.Forms.Label();
            this.ItemListPanel = new System.Windows.Forms.Panel();
            this.PlayList_Panel = new System.Windows.Forms.Panel();
            this.PL_Tab = new System.Windows.Forms.TabControl();
            this.Source_Panel = new System.Windows.Forms.Panel();
            this.SL_Tab = new System.Windows.Forms.TabControl();
            this.All_Tab = new System.Windows.Forms.TabPage();
            this.All_Listview = new media_transporter2.GUI.Program_ListView();
            this.IconList = new System.Windows.Forms.ImageList(this.components);
            this.SL_Del_Btn1 = new System.Windows.Forms.Button();
            this.SL_Add_Btn = new System.Windows.Forms.Button();
            this.Video_Tab = new System.Windows.Forms.TabPage();
            this.SL_Del_Btn2 = new System.Windows.Forms.Button();
            this.SL_Add_Btn2 = new System.Windows.Forms.Button();
            this.Video_Listview = new media_transporter2.GUI.Program_ListView();
            this.Picture_Tab = new System.Windows.Forms.TabPage();
            this.SL_Del_Btn3 = new System.Windows.Forms.Button();
            this.SL_Add_Btn3 = new System.Windows.Forms.Button();
            this.Picture_Listview = new media_transporter2.GUI.Program_ListView();
            this.Audio_Tab = new System.Windows.Forms.TabPage();
            this.SL_Del_Btn4 = new System.Windows.Forms.Button();
            this.SL_Add_Btn4 = new System.Windows.Forms.Button();
            this.Audio_Listview = new media_transporter2.GUI.Program_ListView();
            this.Telop_Tab = new System.Windows.Forms.TabPage();
            this.SL_Del_Btn5 = new System.Windows.Forms.Button();
            this.SL_Add_Btn5 = new System.Windows.Forms.Button();
            this.TextScroll_Listview = new media_transporter2.GUI.Program_ListView();
            this.Scroll_Tab = new System.Windows.Forms.TabPage();
            this.SL_Del_Btn6 = new System.Windows.Forms.Button();
            this.SL_Add_Btn6 = new System.Windows.Forms.Button();
            this.PictureScroll_Listview = new media_transporter2.GUI.Program_ListView();
            this.Webpage_Tab = new System.Windows.Forms.TabPage();
            this.SL_Del_Btn7 = new System.Windows.Forms.Button();
            this.SL_Add_Btn7 = new System.Windows.Forms.Button();
            this.Webpage_Listview = new media_transporter2.GUI.Program_ListView();
            this.Powerpoint_Tab = new System.Windows.Forms.TabPage();
            this.Powerpoint_Listview = new media_transporter2.GUI.Program_ListView();
            this.SL_Del_Btn8 = new System.Windows.Forms.Button();
            this.SL_Add_Btn8 = new System.Windows.Forms.Button();
            this.SL_Regist_Btn = new System.Windows.Forms.Button();
            this.SLContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SLMenu_File = new System.Windows.Forms.ToolStripMenuItem();
            this.SLMenu_TextScroll = new System.Windows.Forms.ToolStripMenuItem();
            this.SLMenu_PictureScroll = new System.Windows.Forms.ToolStripMenuItem();
            this.SLMenu_WebPage = new System.Windows.Forms.ToolStripMenuItem();
            this.SLMenu.SuspendLayout();
            this.PLMenu.SuspendLayout();
            this.PLContextMenu.SuspendLayout();
            this.PlayList_Panel.SuspendLayout();
            this.Source_Panel.SuspendLayout();
            this.SL_Tab.SuspendLayout();
            this.All_Tab.SuspendLayout();
            this.Video_Tab.SuspendLayout();
            this.Picture_Tab.SuspendLayout();
            this.Audio_Tab.SuspendLayout();
            this.Telop_Tab.SuspendLayout();
            this.Scroll_Tab.SuspendLayout();
            this.Webpage_Tab.SuspendLayout();
            this.Powerpoint_Tab.SuspendLayout();
            this.SLContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // SLMenu
            // 
            this.SLMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SLMenu_Regist,
            this.SLMenu_Delete});
            this.SLMenu.Name = "SLMenu";
            resources.ApplyResources(this.SLMenu, "SLMenu");
            // 
            // SLMenu_Regist
            // 
            this.SLMenu_Regist.Name = "SLMenu_Regist";
            resources.ApplyResources(this.SLMenu_Regist, "SLMenu_Regist");
            this.SLMenu_Regist.Click += new System.EventHandler(this.SLMenu_Regist_Click);
            // 
            // SLMenu_Delete
            // 
            this.SLMenu_Delete.Name = "SLMenu_Delete";
            resources.ApplyResources(this.SLMenu_Delete, "SLMenu_Delete");
            this.SLMenu_Delete.Click += new System.EventHandler(this.SLMenu_Delete_Click);
            // 
            // PLMenu
            // 
            this.PLMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PLMenu_Delete,
            this.PLMenu_Up,
            this.PLMenu_Down,
            this.PLMenu_Property,
            this.PLMenu_View,
            this.toolStripSeparator1,
            this.PLMenu_Reconvert});
            this.PLMenu.Name = "PLMenu";
            resources.ApplyResources(this.PLMenu, "PLMenu");
            // 
            // PLMenu_Delete
            // 
            this.PLMenu_Delete.Name = "PLMenu_Delete";
            resources.ApplyResources(this.PLMenu_Delete, "PLMenu_Delete");
            this.PLMenu_Delete.Click += new System.EventHandler(this.PLMenu_Delete_Click);
            // 
            // PLMenu_Up
            // 
            this.PLMenu_Up.Name = "PLMenu_Up";
            resources.ApplyResources(this.PLMenu_Up, "PLMenu_Up");
            this.PLMenu_Up.Click += new System.EventHandler(this.PLMenu_Up_Click);
            // 
            // PLMenu_Down
            // 
            this.PLMenu_Down.Name = "PLMenu_Down";
            resources.ApplyResources(this.PLMenu_Down, "PLMenu_Down");
            this.PLMenu_Down.Click += new System.EventHandler(this.PLMenu_Down_Click);
            // 
            // PLMenu_Property
            // 
            this.PLMenu_Property.Name = "PLMenu_Property";
            resources.ApplyResources(this.PLMenu_Property, "PLMenu_Property");
            this.PLMenu_Property.Click += new System.EventHandler(this.PLMenu_Property_Click);
            // 
            // PLMenu_View
            // 
            this.PLMenu_View.Name = "PLMenu_View";
            resources.ApplyResources(this.PLMenu_View, "PLMenu_View");
            this.PLMenu_View.Click += new System.EventHandler(this.PLMenu_Preview_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // PLMenu_Reconvert
            // 
            this.PLMenu_Reconvert.Name = "PLMenu_Reconvert";
            resources.ApplyResources(this.PLMenu_Reconvert, "PLMenu_Reconvert");
            this.PLMenu_Reconvert.Click += new System.EventHandler(this.PLMenu_Reconvert_Click);
            // 
            // PLContextMenu
            // 
            this.PLContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PLMenu_File,
            this.PLMenu_TextScroll,
            this.PLMenu_PictureScroll,
            this.PLMenu_WebPage});
            this.PLContextMenu.Name = "AddFileMenu";
            resources.ApplyResources(this.PLContextMenu, "PLContextMenu");
            // 
            // PLMenu_File
            // 
            this.PLMenu_File.Name = "PLMenu_File";
            resources.ApplyResources(this.PLMenu_File, "PLMenu_File");
            this.PLMenu_File.Click += new System.EventHandler(this.FileMenu_File);
            // 
            // PLMenu_TextScroll
            // 
            this.PLMenu_TextScroll.Name = "PLMenu_TextScroll";
            resources.ApplyResources(this.PLMenu_TextScroll, "PLMenu_TextScroll");
            this.PLMenu_TextScroll.Click += new System.EventHandler(this.FileMenu_TextScroll);
            // 
            // PLMenu_PictureScroll
            // 
            this.PLMenu_PictureScroll.Name = "PLMenu_PictureScroll";
            resources.ApplyResources(this.PLMenu_PictureScroll, "PLMenu_PictureScroll");
            this.PLMenu_PictureScroll.Click += new System.EventHandler(this.FileMenu_PictureScroll);
            // 
            // PLMenu_WebPage
            // 
            this.PLMenu_WebPage.Name = "PLMenu_WebPage";
            resources.ApplyResources(this.PLMenu_WebPage, "PLMenu_WebPage");
            this.PLMenu_WebPage.Click += new System.EventHandler(this.PLMenu_WebPage_Click);
            // 
            // SL_StateChange_Button
            // 
            this.SL_StateChange_Button.ClickedImage = global::media_transporter2.Properties.Resources.Library_H_Click;
            this.SL_StateChange_Button.CurrentImage = global::media_transporter2.Properties.Resources.Library_H_Enable;
            this.SL_StateChange_Button.DisableImage = global::media_transporter2.Properties.Resources.Library_H_Disable;
            this.SL_StateChange_Button.EnableImage = global::media_transporter2.Properties.Resources.Library_H_Enable;
            this.SL_StateChange_Button.EnterImage = global::media_transporter2.Properties.Resources.Library_H_Over;
            resources.ApplyResources(this.SL_StateChange_Button, "SL_StateChange_Button");
            this.SL_StateChange_Button.Name = "SL_StateChange_Button";
            this.SL_StateChange_Button.UseVisualStyleBackColor = true;
            this.SL_StateChange_Button.Click += new System.EventHandler(this.Library_Button_Click);
            // 
            // SaveBtn
            // 
            resources.ApplyResources(this.SaveBtn, "SaveBtn");
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.UseVisualStyleBackColor = true;
            this.SaveBtn.Click += new System.EventHandler(this.SaveProgram_Btn_Click);
            // 
            // Library_Label
            // 
            resources.ApplyResources(this.Library_Label, "Library_Label");
            this.Library_Label.Name = "Library_Label";
            // 
            // ItemListPanel
            // 
            resources.ApplyResources(this.ItemListPanel, "ItemListPanel");
            this.ItemListPanel.Name = "ItemListPanel";
            // 
            // PlayList_Panel
            // 
            this.PlayList_Panel.Controls.Add(this.PL_Tab);
            resources.ApplyResources(this.PlayList_Panel, "PlayList_Panel");
            this.PlayList_Panel.Name = "PlayList_Panel";
            // 
            // PL_Tab
            // 
            this.PL_Tab.AllowDrop = true;
            resources.ApplyResources(this.PL_Tab, "PL_Tab");
            this.PL_Tab.Name = "PL_Tab";
            this.PL_Tab.SelectedIndex = 0;
            this.PL_Tab.SelectedIndexChanged += new System.EventHandler(this.PlayListTab_SelectedIndexChanged);
            this.PL_Tab.DragDrop += new System.Windows.Forms.DragEventHandler(this.PlayListTab_DragDrop);
            this.PL_Tab.DragEnter += new System.Windows.Forms.DragEventHandler(this.Check_DataPresent);
            // 
            // Source_Panel
            // 
            this.Source_Panel.Controls.Add(this.SL_Tab);
            resources.ApplyResources(this.Source_Panel, "Source_Panel");
            this.Source_Panel.Name = "Source_Panel";
            // 
            // SL_Tab
            // 
            this.SL_Tab.AllowDrop = true;
            resources.ApplyResources(this.SL_Tab, "SL_Tab");
            this.SL_Tab.Controls.Add(this.All_Tab);
            this.SL_Tab.Controls.Add(this.Video_Tab);
            this.SL_Tab.Controls.Add(this.Picture_Tab);
            this.SL_Tab.Controls.Add(this.Audio_Tab);
            this.SL_Tab.Controls.Add(this.Telop_Tab);
            this.SL_Tab.Controls.Add(this.Scroll_Tab);
            this.SL_Tab.Controls.Add(this.Webpage_Tab);
            this.SL_Tab.Controls.Add(this.Powerpoint_Tab);
            this.SL_Tab.Name = "SL_Tab";
            this.SL_Tab.SelectedIndex = 0;
            this.SL_Tab.SelectedIndexChanged += new System.EventHandler(this.SL_Tab_SelectedIndexChanged);
            this.SL_Tab.DragDrop += new System.Windows.Forms.DragEventHandler(this.SourceContentsTab_DragDrop);
            this.SL_Tab.DragEnter += new System.Windows.Forms.DragEventHandler(this.SourceContentsTab_DragEnter);
            // 
            // All_Tab
            // 
            this.All_Tab.Controls.Add(this.All_Listview);
            this.All_Tab.Controls.Add(this.SL_Del_Btn1);
            this.All_Tab.Controls.Add(this.SL_Add_Btn);
            resources.ApplyResources(this.All_Tab, "All_Tab");
            this.All_Tab.Name = "All_Tab";
            this.All_Tab.UseVisualStyleBackColor = true;
            // 
            // All_Listview
            // 
            resources.ApplyResources(this.All_Listview, "All_Listview");
            this.All_Listview.FullRowSelect = true;
            this.All_Listview.HideSelection = false;
            this.All_Listview.Name = "All_Listview";
            this.All_Listview.SmallImageList = this.IconList;
            this.All_Listview.UseCompatibleStateImageBehavior = false;
            this.All_Listview.View = System.Windows.Forms.View.Details;
            this.All_Listview.VirtualMode = true;
            this.All_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.All_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.All_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.All_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.All_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // IconList
            // 
            this.IconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IconList.ImageStream")));
            this.IconList.TransparentColor = System.Drawing.Color.Transparent;
            this.IconList.Images.SetKeyName(0, "filmstrip_16xLG.png");
            this.IconList.Images.SetKeyName(1, "Camera_16xLG.png");
            this.IconList.Images.SetKeyName(2, "audio.png");
            this.IconList.Images.SetKeyName(3, "Label_684.png");
            this.IconList.Images.SetKeyName(4, "WebFormTemplate_11274_16x_color.png");
            this.IconList.Images.SetKeyName(5, "Office_PowerPoint_Application_16xLG.png");
            this.IconList.Images.SetKeyName(6, "StatusAnnotations_Critical_16xLG_color.png");
            // 
            // SL_Del_Btn1
            // 
            resources.ApplyResources(this.SL_Del_Btn1, "SL_Del_Btn1");
            this.SL_Del_Btn1.Name = "SL_Del_Btn1";
            this.SL_Del_Btn1.UseVisualStyleBackColor = true;
            this.SL_Del_Btn1.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn
            // 
            resources.ApplyResources(this.SL_Add_Btn, "SL_Add_Btn");
            this.SL_Add_Btn.Name = "SL_Add_Btn";
            this.SL_Add_Btn.UseVisualStyleBackColor = true;
            this.SL_Add_Btn.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // Video_Tab
            // 
            this.Video_Tab.Controls.Add(this.SL_Del_Btn2);
            this.Video_Tab.Controls.Add(this.SL_Add_Btn2);
            this.Video_Tab.Controls.Add(this.Video_Listview);
            resources.ApplyResources(this.Video_Tab, "Video_Tab");
            this.Video_Tab.Name = "Video_Tab";
            this.Video_Tab.UseVisualStyleBackColor = true;
            // 
            // SL_Del_Btn2
            // 
            resources.ApplyResources(this.SL_Del_Btn2, "SL_Del_Btn2");
            this.SL_Del_Btn2.Name = "SL_Del_Btn2";
            this.SL_Del_Btn2.UseVisualStyleBackColor = true;
            this.SL_Del_Btn2.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn2
            // 
            resources.ApplyResources(this.SL_Add_Btn2, "SL_Add_Btn2");
            this.SL_Add_Btn2.Name = "SL_Add_Btn2";
            this.SL_Add_Btn2.UseVisualStyleBackColor = true;
            this.SL_Add_Btn2.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // Video_Listview
            // 
            resources.ApplyResources(this.Video_Listview, "Video_Listview");
            this.Video_Listview.FullRowSelect = true;
            this.Video_Listview.HideSelection = false;
            this.Video_Listview.Name = "Video_Listview";
            this.Video_Listview.SmallImageList = this.IconList;
            this.Video_Listview.UseCompatibleStateImageBehavior = false;
            this.Video_Listview.View = System.Windows.Forms.View.Details;
            this.Video_Listview.VirtualMode = true;
            this.Video_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.Video_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.Video_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.Video_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.Video_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // Picture_Tab
            // 
            this.Picture_Tab.Controls.Add(this.SL_Del_Btn3);
            this.Picture_Tab.Controls.Add(this.SL_Add_Btn3);
            this.Picture_Tab.Controls.Add(this.Picture_Listview);
            resources.ApplyResources(this.Picture_Tab, "Picture_Tab");
            this.Picture_Tab.Name = "Picture_Tab";
            this.Picture_Tab.UseVisualStyleBackColor = true;
            // 
            // SL_Del_Btn3
            // 
            resources.ApplyResources(this.SL_Del_Btn3, "SL_Del_Btn3");
            this.SL_Del_Btn3.Name = "SL_Del_Btn3";
            this.SL_Del_Btn3.UseVisualStyleBackColor = true;
            this.SL_Del_Btn3.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn3
            // 
            resources.ApplyResources(this.SL_Add_Btn3, "SL_Add_Btn3");
            this.SL_Add_Btn3.Name = "SL_Add_Btn3";
            this.SL_Add_Btn3.UseVisualStyleBackColor = true;
            this.SL_Add_Btn3.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // Picture_Listview
            // 
            resources.ApplyResources(this.Picture_Listview, "Picture_Listview");
            this.Picture_Listview.FullRowSelect = true;
            this.Picture_Listview.HideSelection = false;
            this.Picture_Listview.Name = "Picture_Listview";
            this.Picture_Listview.SmallImageList = this.IconList;
            this.Picture_Listview.UseCompatibleStateImageBehavior = false;
            this.Picture_Listview.View = System.Windows.Forms.View.Details;
            this.Picture_Listview.VirtualMode = true;
            this.Picture_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.Picture_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.Picture_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.Picture_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.Picture_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // Audio_Tab
            // 
            this.Audio_Tab.Controls.Add(this.SL_Del_Btn4);
            this.Audio_Tab.Controls.Add(this.SL_Add_Btn4);
            this.Audio_Tab.Controls.Add(this.Audio_Listview);
            resources.ApplyResources(this.Audio_Tab, "Audio_Tab");
            this.Audio_Tab.Name = "Audio_Tab";
            this.Audio_Tab.UseVisualStyleBackColor = true;
            // 
            // SL_Del_Btn4
            // 
            resources.ApplyResources(this.SL_Del_Btn4, "SL_Del_Btn4");
            this.SL_Del_Btn4.Name = "SL_Del_Btn4";
            this.SL_Del_Btn4.UseVisualStyleBackColor = true;
            this.SL_Del_Btn4.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn4
            // 
            resources.ApplyResources(this.SL_Add_Btn4, "SL_Add_Btn4");
            this.SL_Add_Btn4.Name = "SL_Add_Btn4";
            this.SL_Add_Btn4.UseVisualStyleBackColor = true;
            this.SL_Add_Btn4.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // Audio_Listview
            // 
            resources.ApplyResources(this.Audio_Listview, "Audio_Listview");
            this.Audio_Listview.FullRowSelect = true;
            this.Audio_Listview.HideSelection = false;
            this.Audio_Listview.Name = "Audio_Listview";
            this.Audio_Listview.SmallImageList = this.IconList;
            this.Audio_Listview.UseCompatibleStateImageBehavior = false;
            this.Audio_Listview.View = System.Windows.Forms.View.Details;
            this.Audio_Listview.VirtualMode = true;
            this.Audio_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.Audio_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.Audio_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.Audio_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.Audio_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // Telop_Tab
            // 
            this.Telop_Tab.Controls.Add(this.SL_Del_Btn5);
            this.Telop_Tab.Controls.Add(this.SL_Add_Btn5);
            this.Telop_Tab.Controls.Add(this.TextScroll_Listview);
            resources.ApplyResources(this.Telop_Tab, "Telop_Tab");
            this.Telop_Tab.Name = "Telop_Tab";
            this.Telop_Tab.UseVisualStyleBackColor = true;
            // 
            // SL_Del_Btn5
            // 
            resources.ApplyResources(this.SL_Del_Btn5, "SL_Del_Btn5");
            this.SL_Del_Btn5.Name = "SL_Del_Btn5";
            this.SL_Del_Btn5.UseVisualStyleBackColor = true;
            this.SL_Del_Btn5.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn5
            // 
            resources.ApplyResources(this.SL_Add_Btn5, "SL_Add_Btn5");
            this.SL_Add_Btn5.Name = "SL_Add_Btn5";
            this.SL_Add_Btn5.UseVisualStyleBackColor = true;
            this.SL_Add_Btn5.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // TextScroll_Listview
            // 
            resources.ApplyResources(this.TextScroll_Listview, "TextScroll_Listview");
            this.TextScroll_Listview.FullRowSelect = true;
            this.TextScroll_Listview.HideSelection = false;
            this.TextScroll_Listview.Name = "TextScroll_Listview";
            this.TextScroll_Listview.SmallImageList = this.IconList;
            this.TextScroll_Listview.UseCompatibleStateImageBehavior = false;
            this.TextScroll_Listview.View = System.Windows.Forms.View.Details;
            this.TextScroll_Listview.VirtualMode = true;
            this.TextScroll_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.TextScroll_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.TextScroll_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.TextScroll_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.TextScroll_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // Scroll_Tab
            // 
            this.Scroll_Tab.Controls.Add(this.SL_Del_Btn6);
            this.Scroll_Tab.Controls.Add(this.SL_Add_Btn6);
            this.Scroll_Tab.Controls.Add(this.PictureScroll_Listview);
            resources.ApplyResources(this.Scroll_Tab, "Scroll_Tab");
            this.Scroll_Tab.Name = "Scroll_Tab";
            this.Scroll_Tab.UseVisualStyleBackColor = true;
            // 
            // SL_Del_Btn6
            // 
            resources.ApplyResources(this.SL_Del_Btn6, "SL_Del_Btn6");
            this.SL_Del_Btn6.Name = "SL_Del_Btn6";
            this.SL_Del_Btn6.UseVisualStyleBackColor = true;
            this.SL_Del_Btn6.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn6
            // 
            resources.ApplyResources(this.SL_Add_Btn6, "SL_Add_Btn6");
            this.SL_Add_Btn6.Name = "SL_Add_Btn6";
            this.SL_Add_Btn6.UseVisualStyleBackColor = true;
            this.SL_Add_Btn6.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // PictureScroll_Listview
            // 
            resources.ApplyResources(this.PictureScroll_Listview, "PictureScroll_Listview");
            this.PictureScroll_Listview.FullRowSelect = true;
            this.PictureScroll_Listview.HideSelection = false;
            this.PictureScroll_Listview.Name = "PictureScroll_Listview";
            this.PictureScroll_Listview.SmallImageList = this.IconList;
            this.PictureScroll_Listview.UseCompatibleStateImageBehavior = false;
            this.PictureScroll_Listview.View = System.Windows.Forms.View.Details;
            this.PictureScroll_Listview.VirtualMode = true;
            this.PictureScroll_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.PictureScroll_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.PictureScroll_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.PictureScroll_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.PictureScroll_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // Webpage_Tab
            // 
            this.Webpage_Tab.Controls.Add(this.SL_Del_Btn7);
            this.Webpage_Tab.Controls.Add(this.SL_Add_Btn7);
            this.Webpage_Tab.Controls.Add(this.Webpage_Listview);
            resources.ApplyResources(this.Webpage_Tab, "Webpage_Tab");
            this.Webpage_Tab.Name = "Webpage_Tab";
            this.Webpage_Tab.UseVisualStyleBackColor = true;
            // 
            // SL_Del_Btn7
            // 
            resources.ApplyResources(this.SL_Del_Btn7, "SL_Del_Btn7");
            this.SL_Del_Btn7.Name = "SL_Del_Btn7";
            this.SL_Del_Btn7.UseVisualStyleBackColor = true;
            this.SL_Del_Btn7.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn7
            // 
            resources.ApplyResources(this.SL_Add_Btn7, "SL_Add_Btn7");
            this.SL_Add_Btn7.Name = "SL_Add_Btn7";
            this.SL_Add_Btn7.UseVisualStyleBackColor = true;
            this.SL_Add_Btn7.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // Webpage_Listview
            // 
            resources.ApplyResources(this.Webpage_Listview, "Webpage_Listview");
            this.Webpage_Listview.FullRowSelect = true;
            this.Webpage_Listview.HideSelection = false;
            this.Webpage_Listview.Name = "Webpage_Listview";
            this.Webpage_Listview.SmallImageList = this.IconList;
            this.Webpage_Listview.UseCompatibleStateImageBehavior = false;
            this.Webpage_Listview.View = System.Windows.Forms.View.Details;
            this.Webpage_Listview.VirtualMode = true;
            this.Webpage_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.Webpage_Listview.DragDrop += new System.Windows.Forms.DragEventHandler(this.SourceContentsTab_DragDrop);
            this.Webpage_Listview.DragEnter += new System.Windows.Forms.DragEventHandler(this.SourceContentsTab_DragEnter);
            this.Webpage_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.Webpage_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.Webpage_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.Webpage_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // Powerpoint_Tab
            // 
            this.Powerpoint_Tab.Controls.Add(this.Powerpoint_Listview);
            this.Powerpoint_Tab.Controls.Add(this.SL_Del_Btn8);
            this.Powerpoint_Tab.Controls.Add(this.SL_Add_Btn8);
            resources.ApplyResources(this.Powerpoint_Tab, "Powerpoint_Tab");
            this.Powerpoint_Tab.Name = "Powerpoint_Tab";
            this.Powerpoint_Tab.UseVisualStyleBackColor = true;
            // 
            // Powerpoint_Listview
            // 
            resources.ApplyResources(this.Powerpoint_Listview, "Powerpoint_Listview");
            this.Powerpoint_Listview.FullRowSelect = true;
            this.Powerpoint_Listview.HideSelection = false;
            this.Powerpoint_Listview.Name = "Powerpoint_Listview";
            this.Powerpoint_Listview.SmallImageList = this.IconList;
            this.Powerpoint_Listview.UseCompatibleStateImageBehavior = false;
            this.Powerpoint_Listview.View = System.Windows.Forms.View.Details;
            this.Powerpoint_Listview.VirtualMode = true;
            this.Powerpoint_Listview.SelectedIndexChanged += new System.EventHandler(this.Listview_SelectedIndexChanged);
            this.Powerpoint_Listview.DragDrop += new System.Windows.Forms.DragEventHandler(this.SourceContentsTab_DragDrop);
            this.Powerpoint_Listview.DragEnter += new System.Windows.Forms.DragEventHandler(this.SourceContentsTab_DragEnter);
            this.Powerpoint_Listview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SL_MouseClick);
            this.Powerpoint_Listview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDown);
            this.Powerpoint_Listview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_DragStart);
            this.Powerpoint_Listview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseUp);
            // 
            // SL_Del_Btn8
            // 
            resources.ApplyResources(this.SL_Del_Btn8, "SL_Del_Btn8");
            this.SL_Del_Btn8.Name = "SL_Del_Btn8";
            this.SL_Del_Btn8.UseVisualStyleBackColor = true;
            this.SL_Del_Btn8.Click += new System.EventHandler(this.SL_Del_Btn_Click);
            // 
            // SL_Add_Btn8
            // 
            resources.ApplyResources(this.SL_Add_Btn8, "SL_Add_Btn8");
            this.SL_Add_Btn8.Name = "SL_Add_Btn8";
            this.SL_Add_Btn8.UseVisualStyleBackColor = true;
            this.SL_Add_Btn8.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // SL_Regist_Btn
            // 
            this.SL_Regist_Btn.Image = global::media_transporter2.Properties.Resources.RegPlayList;
            resources.ApplyResources(this.SL_Regist_Btn, "SL_Regist_Btn");
            this.SL_Regist_Btn.Name = "SL_Regist_Btn";
            this.SL_Regist_Btn.UseVisualStyleBackColor = true;
            this.SL_Regist_Btn.Click += new System.EventHandler(this.SL_Regist_Btn_Click);
            // 
            // SLContextMenu
            // 
            this.SLContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SLMenu_File,
            this.SLMenu_TextScroll,
            this.SLMenu_PictureScroll,
            this.SLMenu_WebPage});
            this.SLContextMenu.Name = "AddFileMenu";
            resources.ApplyResources(this.SLContextMenu, "SLContextMenu");
            // 
            // SLMenu_File
            // 
            this.SLMenu_File.Name = "SLMenu_File";
            resources.ApplyResources(this.SLMenu_File, "SLMenu_File");
            this.SLMenu_File.Click += new System.EventHandler(this.SLMenu_File_Click);
            // 
            // SLMenu_TextScroll
            // 
            this.SLMenu_TextScroll.Name = "SLMenu_TextScroll";
            resources.ApplyResources(this.SLMenu_TextScroll, "SLMenu_TextScroll");
            this.SLMenu_TextScroll.Click += new System.EventHandler(this.SLMenu_TextScroll_Click);
            // 
            // SLMenu_PictureScroll
            // 
            this.SLMenu_PictureScroll.Name = "SLMenu_PictureScroll";
            resources.ApplyResources(this.SLMenu_PictureScroll, "SLMenu_PictureScroll");
            this.SLMenu_PictureScroll.Click += new System.EventHandler(this.SLMenu_PictureScroll_Click);
            // 
            // SLMenu_WebPage
            // 
            this.SLMenu_WebPage.Name = "SLMenu_WebPage";
            resources.ApplyResources(this.SLMenu_WebPage, "SLMenu_WebPage");
            this.SLMenu_WebPage.Click += new System.EventHandler(this.SLMenu_WebPage_Click);
            // 
            // ProgramCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SL_StateChange_Button);
            this.Controls.Add(this.SaveBtn);
            this.Controls.Add(this.Library_Label);
            this.Controls.Add(this.ItemListPanel);
            this.Controls.Add(this.PlayList_Panel);
            this.Controls.Add(this.Source_Panel);
            this.Controls.Add(this.SL_Regist_Btn);
            this.Name = "ProgramCtrl";
            this.Load += new System.EventHandler(this.ProgramCtrl_Load);
            this.SLMenu.ResumeLayout(false);
            this.PLMenu.ResumeLayout(false);
            this.PLContextMenu.ResumeLayout(false);
            this.PlayList_Panel.ResumeLayout(false);
            this.Source_Panel.ResumeLayout(false);
            this.SL_Tab.ResumeLayout(false);
            this.All_Tab.ResumeLayout(false);
            this.Video_Tab.ResumeLayout(false);
            this.Picture_Tab.ResumeLayout(false);
            this.Audio_Tab.ResumeLayout(false);
            this.Telop_Tab.ResumeLayout(false);
            this.Scroll_Tab.ResumeLayout(false);
            this.Webpage_Tab.ResumeLayout(false);
            this.Powerpoint_Tab.ResumeLayout(false);
            this.SLContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel PlayList_Panel;
        private System.Windows.Forms.TabControl PL_Tab;
        private System.Windows.Forms.Button SL_Regist_Btn;
        private System.Windows.Forms.Panel Source_Panel;
        private System.Windows.Forms.TabControl SL_Tab;
        private System.Windows.Forms.TabPage All_Tab;
        private System.Windows.Forms.TabPage Video_Tab;
        private System.Windows.Forms.Button SL_Add_Btn;
        private System.Windows.Forms.Button SL_Del_Btn1;
        private System.Windows.Forms.TabPage Picture_Tab;
        private System.Windows.Forms.TabPage Audio_Tab;
        private System.Windows.Forms.TabPage Telop_Tab;
        private System.Windows.Forms.Panel ItemListPanel;
        private Program_ListView All_Listview;
        private Program_ListView Video_Listview;
        private Program_ListView Picture_Listview;
        private Program_ListView Audio_Listview;
        private Program_ListView TextScroll_Listview;
        private System.Windows.Forms.Label Library_Label;
        private System.Windows.Forms.ContextMenuStrip SLMenu;
        private System.Windows.Forms.ToolStripMenuItem SLMenu_Regist;
        private System.Windows.Forms.ToolStripMenuItem SLMenu_Delete;
        private System.Windows.Forms.ContextMenuStrip PLMenu;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_Property;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_Up;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_Down;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_Delete;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_View;
        private System.Windows.Forms.TabPage Scroll_Tab;
        private Program_ListView PictureScroll_Listview;
        private System.Windows.Forms.Button SL_Del_Btn2;
        private System.Windows.Forms.Button SL_Add_Btn2;
        private System.Windows.Forms.Button SL_Del_Btn3;
        private System.Windows.Forms.Button SL_Add_Btn3;
        private System.Windows.Forms.Button SL_Del_Btn4;
        private System.Windows.Forms.Button SL_Add_Btn4;
        private System.Windows.Forms.Button SL_Del_Btn5;
        private System.Windows.Forms.Button SL_Add_Btn5;
        private System.Windows.Forms.Button SL_Del_Btn6;
        private System.Windows.Forms.Button SL_Add_Btn6;
        private System.Windows.Forms.Button SaveBtn;
        private media_transporter2.GUI.ProgramPage.Items.LibraryButton SL_StateChange_Button;
        private System.Windows.Forms.ContextMenuStrip PLContextMenu;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_File;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_TextScroll;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_PictureScroll;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_WebPage;
        private System.Windows.Forms.ContextMenuStrip SLContextMenu;
        private System.Windows.Forms.ToolStripMenuItem SLMenu_File;
        private System.Windows.Forms.ToolStripMenuItem SLMenu_TextScroll;
        private System.Windows.Forms.ToolStripMenuItem SLMenu_PictureScroll;
        private System.Windows.Forms.ToolStripMenuItem SLMenu_WebPage;
        private System.Windows.Forms.TabPage Webpage_Tab;
        private System.Windows.Forms.Button SL_Del_Btn7;
        private System.Windows.Forms.Button SL_Add_Btn7;
        private Program_ListView Webpage_Listview;
        private System.Windows.Forms.TabPage Powerpoint_Tab;
        private System.Windows.Forms.Button SL_Del_Btn8;
        private System.Windows.Forms.Button SL_Add_Btn8;
        private Program_ListView Powerpoint_Listview;
        private System.Windows.Forms.ImageList IconList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem PLMenu_Reconvert;
    }
}
