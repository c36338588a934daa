/*
 * Runs the program-editing panel. It shows a library of registered source files in one list view
 * per type, a list of programs, and one playlist tab per enabled layer of the selected program.
 * Files enter the library through open dialogs, creation dialogs or drag and drop, are checked by
 * CheckContentsFiles and registered with the project's contents manager. They reach a playlist
 * through PLContents_AddList, which filters them by the layer's supported content types and the
 * playlist size limit. Playlist edits change _currentProgram in memory and mark the program as
 * edited until SaveProgram stores it. The current layer is found from the selected playlist tab's
 * Name, so SetPlayListTab's tab names and GetPlayList_Index must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using media_transporter2.DataStructure;
using media_transporter2.GUI.ProgramPage.Items;
using media_transporter2.SourceMedia;
using media_transporter2.Utilities;

namespace media_transporter2.GUI
{
    public partial class ProgramCtrl : PanelBase
    {
        /**メンバ変数定義**/
        private Project _myProject;             //プロジェクト情報
        /// <summary>
        /// Filled from the dropped paths on every DragEnter over the library or the playlist tabs,
        /// and read later by the matching DragDrop, so a drop acts on the list built at enter time.
        /// CheckContentsFiles removes entries from the list it is given, so this list can shrink
        /// while its files are being registered.
        /// </summary>
        private List<string> _dropValidFiles;   //D＆Dした内容のうちソースコンテンツとして登録可能なファイル
        /// <summary>
        /// Layout definitions loaded once in the constructor from the project and handed to the
        /// create-program dialog each time a program is created.
        /// </summary>
        private List<LayerLayoutData> _layoutDataList;
        private LayerLayoutInfo _layerInfo;   //選択されているレイヤーレイアウト

        /// <summary>
        /// Program being edited, or null when none is selected; while null the playlist tabs are
        /// empty and most playlist operations return early. Selection, rename, save and discard
        /// replace it with a fresh Load from the program manager, so unsaved edits exist only in
        /// this object until SaveProgram runs.
        /// </summary>
        private ContentsProgram _currentProgram = null;             //選択中プログラム情報

        /**デリゲートハンドラ**/
        public event EventHandler ProgramNumUpdate;

        /**プログラム編集ドラッグ**/
        private Point _mouseDownPoint;          //ドラッグ開始位置

        /**プログラムリスト**/
        private CommonItemListView _programList;

        /**プレイリスト**/
        private Program_ListView _Layer1_ListView;
        /// <summary>
        /// The five playlist views stand for layer indices 0 to 4 (four layers plus the audio
        /// layer). InitPlayLists creates them once, and SetPlayListTab moves them into whichever
        /// tabs it builds; they are kept and reused when the selected program changes.
        /// </summary>
        private Program_ListView _Layer2_ListView;
        private Program_ListView _Layer3_ListView;
        private Program_ListView _Layer4_ListView;
        private Program_ListView _AudioLayer_ListView;

        /**プレイリスト操作ボタン**/
        private PLButton L1_View;
        private PLButton L1_Property;
        private PLButton L1_Up;
        private PLButton L1_Down;
        private PLButton L1_Add;
        private PLButton L1_Delete;

        private PLButton L2_View;
        private PLButton L2_Property;
        private PLButton L2_Up;
        private PLButton L2_Down;
        private PLButton L2_Add;
        private PLButton L2_Delete;

        private PLButton L3_View;
        private PLButton L3_Property;
        private PLButton L3_Up;
        private PLButton L3_Down;
        private PLButton L3_Add;
        private PLButton L3_Delete;

        private PLButton L4_View;
        private PLButton L4_Property;
        private PLButton L4_Up;
        private PLButton L4_Down;
        private PLButton L4_Add;
        private PLButton L4_Delete;

        private PLButton LA_View;
        private PLButton LA_Property;
        private PLButton LA_Up;
        private PLButton LA_Down;
        private PLButton LA_Add;
        private PLButton LA_Delete;

        /// <summary>
        /// All thirty playlist buttons, six per layer in the order View, Property, Up, Down, Add,
        /// Delete. PL_SelectedChanged, PLButtons_Disable and PLButtons_SetEX act on every layer
        /// through this array, whether or not that layer currently has a tab.
        /// </summary>
        private PLButton[] PLButtonArray;
        /// <summary>
        /// The eight library delete buttons plus the register button. Listview_SelectedIndexChanged
        /// and Delete_SourceContents switch them on and off together whenever a library list's
        /// selection appears or disappears.
        /// </summary>
        private Button[] LibraryButtonArray;

        /*******************************
         *メソッド部
         *******************************/
        public ProgramCtrl(Project project)
        {
            // Both convert-manager events go to the same reload handler. The designer's Dispose
            // removes exactly these two subscriptions, so any subscription added here needs a
            // matching removal there.
            _myProject = project;
            _myProject.ConvertCFMgr.CompleteFileEncode += ConvertCFMgr_CompleteFileEncode;
            _myProject.ConvertCFMgr.CompleteConvertProcessEvent += ConvertCFMgr_CompleteFileEncode;
            _dropValidFiles = new List<string>();
            _layerInfo = new LayerLayoutInfo();
            _layoutDataList = LayerLayoutDataMgr.GetLayerLayoutData(_myProject);
            _mouseDownPoint = Point.Empty;

            // Must run before the icon rescale and every Init call below. Those use IconList,
            // SL_Add_Btn, the library list views and the tab pages that the designer code creates.
            InitializeComponent();

            // アイコンリストを拡張
            var old = new ImageList();

            foreach (Image image in IconList.Images)
            {
                old.Images.Add(image, IconList.TransparentColor);
            }

            var imageSize = IconList.ImageSize;
            // Scales the icon size by DpiHelper.DpiScale and truncates to whole pixels. For
            // example, a 16×16 list with a scale of 1.5 becomes 24×24, and with a scale of 1.25 it
            // becomes 20×20.
            imageSize.Height = (int)(DpiHelper.DpiScale * imageSize.Height);
            imageSize.Width = (int)(DpiHelper.DpiScale * imageSize.Width);
            IconList.ImageSize = imageSize;

            foreach (Image image in old.Images)
            {
                IconList.Images.Add(image);
            }

            old.Dispose();

            // Builds the playlist tab icons before any tab exists. SetPlayListTab later checks
            // this list's image count before it gives a tab an image index.
            CreateIconList();

            /**ソースコンテンツ初期化**/
            Initialize_SourceContentsTab();
            
            /**プログラムリスト初期化**/
            InitItemListView();

            // The library buttons start disabled because no library item is selected yet.
            InitLibraryButtonsArray();

            // InitPLButtons sizes and places every playlist button from SL_Add_Btn. InitPlayLists
            // gives each playlist the rescaled IconList. Both therefore need the designer controls
            // and the finished icon list created above.
            InitPLButtons();

            InitPlayLists();

            // Starts in the hidden-library layout; ProgramCtrl_Load applies the saved ShowLibrary
            // setting once the control is loaded.
            HideLibrary();
        }

        /// <summary>
        /// プログラムコントロールロード時
        /// </summary>
        private void ProgramCtrl_Load(object sender, EventArgs e)
        {
            // Fills the library lists first. It then refreshes the playlists and the Add buttons
            // (the playlists stay empty while no program is selected), and finally applies the
            // library visibility saved in settings, together with the toggle button's image.
            Reload_Library();
            UpdateProgramPanel();
            Library_SetState();
        }

        /// <summary>
        /// ライブラリボタン配列初期化
        /// </summary>
        private void InitLibraryButtonsArray()
        {
            LibraryButtonArray = new Button[] 
            {
                SL_Del_Btn1, SL_Del_Btn2, SL_Del_Btn3, SL_Del_Btn4, 
                SL_Del_Btn5, SL_Del_Btn6, SL_Del_Btn7, SL_Del_Btn8,
                SL_Regist_Btn
            };

            // Disabled at start because no library list has a selection yet.
            LibraryBtn_Disable();
        }

        /// <summary>
        /// PLボタン初期化
        /// </summary>
        private void InitPLButtons()
        {
            // Each button gets a type. PLButtons_SetEX turns on only the Normal ones, which are
            // the six Add buttons built here. PL_SelectedChanged passes the current selection
            // count to every button's ButtonStateChange.
            L1_View = new PLButton(PLButton_Type.SingleOnly);
            L1_Property = new PLButton(PLButton_Type.SingleOnly);
            L1_Up = new PLButton(PLButton_Type.MultiOK);
            L1_Down = new PLButton(PLButton_Type.MultiOK);
            L1_Add = new PLButton(PLButton_Type.Normal);
            L1_Delete = new PLButton(PLButton_Type.MultiOK);

            L2_View = new PLButton(PLButton_Type.SingleOnly);
            L2_Property = new PLButton(PLButton_Type.SingleOnly);
            L2_Up = new PLButton(PLButton_Type.MultiOK);
            L2_Down = new PLButton(PLButton_Type.MultiOK);
            L2_Add = new PLButton(PLButton_Type.Normal);
            L2_Delete = new PLButton(PLButton_Type.MultiOK);

            L3_View = new PLButton(PLButton_Type.SingleOnly);
            L3_Property = new PLButton(PLButton_Type.SingleOnly);
            L3_Up = new PLButton(PLButton_Type.MultiOK);
            L3_Down = new PLButton(PLButton_Type.MultiOK);
            L3_Add = new PLButton(PLButton_Type.Normal);
            L3_Delete = new PLButton(PLButton_Type.MultiOK);

            L4_View = new PLButton(PLButton_Type.SingleOnly);
            L4_Property = new PLButton(PLButton_Type.SingleOnly);
            L4_Up = new PLButton(PLButton_Type.MultiOK);
            L4_Down = new PLButton(PLButton_Type.MultiOK);
            L4_Add = new PLButton(PLButton_Type.Normal);
            L4_Delete = new PLButton(PLButton_Type.MultiOK);

            LA_View = new PLButton(PLButton_Type.SingleOnly);
            LA_Property = new PLButton(PLButton_Type.SingleOnly);
            LA_Up = new PLButton(PLButton_Type.MultiOK);
            LA_Down = new PLButton(PLButton_Type.MultiOK);
            LA_Add = new PLButton(PLButton_Type.Normal);
            LA_Delete = new PLButton(PLButton_Type.MultiOK);

            // Each InitButton_ helper sets size, position, text and click handler. All layers
            // share the same handlers, which find the layer from the selected playlist tab rather
            // than from the button that raised the event.
            InitButton_View(L1_View);
            InitButton_View(L2_View);
            InitButton_View(L3_View);
            InitButton_View(L4_View);
            InitButton_View(LA_View);        //プレビュー

            InitButton_Property(L1_Property);
            InitButton_Property(L2_Property);
            InitButton_Property(L3_Property);
            InitButton_Property(L4_Property);
            InitButton_Property(LA_Property);     //プロパティ

            InitButton_Up(L1_Up);
            InitButton_Up(L2_Up);
            InitButton_Up(L3_Up);
            InitButton_Up(L4_Up);
            InitButton_Up(LA_Up);            //上へ移動

            InitButton_Down(L1_Down);
            InitButton_Down(L2_Down);
            InitButton_Down(L3_Down);
            InitButton_Down(L4_Down);
            InitButton_Down(LA_Down);          //下へ移動

            /*ボタン追加イベント初期化*/
            InitButton_Add(L1_Add);
            InitButton_Add(L2_Add);
            InitButton_Add(L3_Add);
            InitButton_Add(L4_Add);
            InitButton_Add(LA_Add);

            InitButton_Delete(L1_Delete);
            InitButton_Delete(L2_Delete);
            InitButton_Delete(L3_Delete);
            InitButton_Delete(L4_Delete);
            InitButton_Delete(LA_Delete);    //削除

            PLButtonArray = new PLButton[]
            {
                L1_View, L1_Property, L1_Up, L1_Down, L1_Add, L1_Delete,
                L2_View, L2_Property, L2_Up, L2_Down, L2_Add, L2_Delete,
                L3_View, L3_Property, L3_Up, L3_Down, L3_Add, L3_Delete,
                L4_View, L4_Property, L4_Up, L4_Down, L4_Add, L4_Delete,
                LA_View, LA_Property, LA_Up, LA_Down, LA_Add, LA_Delete
            };

            // The playlist buttons stay disabled until a program is selected and
            // UpdateProgramPanel turns on the Add buttons.
            PLButtons_Disable();
        }

        private void InitButton_Add(PLButton button)
        {
            button.Size = SL_Add_Btn.Size;
            // Add sits at the top (y = 3) in the same column as the library Add button. Its combo
            // icon sits on the right because pressing it opens a menu rather than acting directly.
            button.Location = new Point(SL_Add_Btn.Location.X, 3);
            button.Text = Properties.Resources.Button_AddCombo;
            button.TextAlign = ContentAlignment.MiddleCenter;
            button.Image = Properties.Resources.ComboIcon;
            button.ImageAlign = ContentAlignment.MiddleRight;
            button.Click += PL_Add_Btn_Click;
        }

        private void InitButton_Delete(PLButton button)
        {
            button.Size = SL_Add_Btn.Size;
            // The buttons stack downward in steps of button height plus 6. With a height of 23,
            // Add is at y 3, Delete at 32, Up at 61, Down at 90, Property at 119 and View at 148.
            int Ypos = button.Size.Height + 6 + 3;	//6は枠の間隔
            button.Location = new Point(SL_Add_Btn.Location.X, Ypos);
            button.Text = Properties.Resources.Button_Delete1;
            button.Click += PL_Del_Btn_Click;
        }

        private void InitButton_Up(PLButton button)
        {
            button.Size = SL_Add_Btn.Size;
            // Third slot of the stack, two steps below Add.
            int Ypos = (button.Size.Height + 6) * 2 + 3;	//6は枠の間隔
            button.Location = new Point(SL_Add_Btn.Location.X, Ypos);
            button.Text = Properties.Resources.Button_Up;
            button.Click += PL_Up_Btn_Click;
        }

        private void InitButton_Down(PLButton button)
        {
            button.Size = SL_Add_Btn.Size;
            int Ypos = (button.Size.Height + 6) * 3 + 3;	//6は枠の間隔
            button.Location = new Point(SL_Add_Btn.Location.X, Ypos);
            button.Text = Properties.Resources.Button_Down;
            button.Click += PL_Down_Btn_Click;
        }

        private void InitButton_Property(PLButton button)
        {
            button.Size = SL_Add_Btn.Size;
            // Fifth slot, four steps below Add.
            int Ypos = (button.Size.Height + 6) * 4 + 3;	//6は枠の間隔
            button.Location = new Point(SL_Add_Btn.Location.X, Ypos);
            button.Text = Properties.Resources.Button_Property;
            button.Click += PL_Property_Btn_Click;
        }

        private void InitButton_View(PLButton button)
        {
            button.Size = SL_Add_Btn.Size;
            // Sixth and lowest slot, five steps below Add.
            int Ypos = (button.Size.Height + 6) * 5 + 3;	//6は枠の間隔
            button.Location = new Point(SL_Add_Btn.Location.X, Ypos);
            button.Text = Properties.Resources.Button_View;
            button.Click += PL_Preview_Btn_Click;
        }

        private void CreateIconList() {
            // Takes icons 1 to 4 from the layout image manager. Entry i-1 of this list is the icon
            // that SetPlayListTab gives the tab of layer i; the audio tab gets none.
            ImageList imggroup = new ImageList();

            for (int i = 1; i <= 4; i++) {
                imggroup.Images.Add(_myProject.LayoutImageMgr.GetIconImage(i));
            }

            PL_Tab.ImageList = imggroup;
        }

        /// <summary>
        /// ソースリストの表示初期化
        /// </summary>
        private void Initialize_SourceContentsLV()
        {
            // The two scroll lists get an extra status column; the other six lists get name,
            // duration and path.
            Initialize_SourceContentsList(All_Listview);
            Initialize_SourceContentsList(Video_Listview);
            Initialize_SourceContentsList(Picture_Listview);
            Initialize_SourceContentsList(Audio_Listview);


            Initialize_ScrollTabColumns(TextScroll_Listview);

            Initialize_ScrollTabColumns(PictureScroll_Listview);

            Initialize_SourceContentsList(Webpage_Listview);

            Initialize_SourceContentsList(Powerpoint_Listview);
        }

        /// <summary>
        /// ソースコンテンツリストのカラム初期化
        /// </summary>
        /// <param name="lv"></param>
        private void Initialize_SourceContentsList(Program_ListView lv)
        {
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_FileName);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_PlayTime);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_FilePath);
            // Widths are fractions of the list's width at this moment: 35%, 15% and 49%. A
            // 570-pixel list gets columns of 199, 85 and 279 pixels. The duration column is
            // right-aligned.
            lv.Columns[0].Width = (int)(lv.Width * 0.35);
            lv.Columns[1].Width = (int)(lv.Width * 0.15);
            lv.Columns[1].TextAlign = HorizontalAlignment.Right;
            lv.Columns[2].Width = (int)(lv.Width * 0.49);
        }

        private void Initialize_ScrollTabColumns(Program_ListView lv)
        {
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_FileName);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_PlayTime);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_Status);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_FilePath);

            // Both scroll lists take their widths from PictureScroll_Listview: 27%, 15%, 28% and
            // 29%. The column order name, duration, status, path matches the sub-items that
            // Reload_TextScrollLV and Reload_PictureScrollLV add.
            lv.Columns[0].Width = (int)(PictureScroll_Listview.Width * 0.27);
            lv.Columns[1].Width = (int)(PictureScroll_Listview.Width * 0.15);
            lv.Columns[1].TextAlign = HorizontalAlignment.Right;
            lv.Columns[2].Width = (int)(PictureScroll_Listview.Width * 0.28);
            lv.Columns[3].Width = (int)(PictureScroll_Listview.Width * 0.29);
        }

        /// <summary>
        /// [ソースコンテンツ]タブの初期化
        /// </summary>
        private void Initialize_SourceContentsTab()
        {
            Initialize_SourceContentsLV();

            // Without multi-layer support, the Audio and Telop library tabs and the text-scroll
            // menu entries are removed. Index 4 is removed before 3 so that index 3 still points
            // at the Audio tab when it goes. The tabs left are All, Video, Picture, Scroll,
            // Webpage and Powerpoint at indices 0 to 5, which SL_Tab_ChangeShowTab and
            // Show_AddContentsDialog depend on.
            if (!_myProject.Config.MultiLayerSupport) {
                SLMenu_TextScroll.Visible = false;
                PLMenu_TextScroll.Visible = false;
                SL_Tab.TabPages.RemoveAt(4);  //タブを削除
                SL_Tab.TabPages.RemoveAt(3);  //タブを削除
            }
        }

        /// <summary>
        /// プレイリストタブのセットアップ
        /// </summary>
        private void SetPlayListTab()
        {
            // The tabs are rebuilt from scratch on every call. The existing list views and buttons
            // are moved into the new pages, so no control is created here. A null program leaves
            // the tab strip empty.
            PL_Tab.TabPages.Clear();

            if (_currentProgram == null) {
                return;
            }

            int Count = 0;
            // Needs Layout.Layers to have at least five entries. Indices 0 to 3 are the picture
            // layers and 4 is the audio layer, matching the Playlists indices used everywhere
            // else.
            if (_currentProgram.Layout.Layers[0].Enabled)
            {	//レイヤー1
                // Titles number the tabs by position, not by layer. With layer 1 disabled and
                // layer 2 enabled, the first tab's title is formatted with 1, yet its Name is
                // Layer2_Tab. GetPlayList_Index and GetPlayList_ListView read the Name to find the
                // layer, so the Layer1 to Layer4 and Audio prefixes must stay as they are.
                PL_Tab.TabPages.Add(string.Format(Properties.Resources.ProgramCtrl_Layer, Count + 1));
                Count = PL_Tab.TabPages.Count;
                PL_Tab.TabPages[Count - 1].Name = "Layer1_Tab";
                // The icon is assigned only when the layout image list holds enough images, so a
                // shorter list leaves the tab without an icon instead of pointing at a missing
                // index.
                if (PL_Tab.ImageList.Images.Count >= 1) {
                    PL_Tab.TabPages[Count - 1].ImageIndex = 0;
                }
                
                PL_Tab.TabPages[Count - 1].BackColor = Color.White;

                PL_Tab.TabPages[Count - 1].Controls.Add(_Layer1_ListView);      //プレイリスト
                PL_Tab.TabPages[Count - 1].Controls.Add(L1_Add);             //コンテンツ追加
                PL_Tab.TabPages[Count - 1].Controls.Add(L1_Delete);          //コンテンツ削除
                PL_Tab.TabPages[Count - 1].Controls.Add(L1_Up);              //コンテンツ移動 up
                PL_Tab.TabPages[Count - 1].Controls.Add(L1_Down);            //コンテンツ移動 down
                PL_Tab.TabPages[Count - 1].Controls.Add(L1_Property);        //コンテンツプロパティ変更
                PL_Tab.TabPages[Count - 1].Controls.Add(L1_View);            //コンテンツプレビュー

                // The list gets the page's height minus 5 and All_Listview's width. Its columns
                // are resized from that width in SetPlayListSize.
                SetPlayListSize(_Layer1_ListView, PL_Tab.TabPages[Count - 1].Height - 5);
            }
            if (_currentProgram.Layout.Layers[1].Enabled)
            {
                PL_Tab.TabPages.Add(string.Format(Properties.Resources.ProgramCtrl_Layer, Count + 1));
                Count = PL_Tab.TabPages.Count;
                PL_Tab.TabPages[Count - 1].Name = "Layer2_Tab";
                if (PL_Tab.ImageList.Images.Count >= 2) {
                    PL_Tab.TabPages[Count - 1].ImageIndex = 1;
                }

                PL_Tab.TabPages[Count - 1].BackColor = Color.White;

                PL_Tab.TabPages[Count - 1].Controls.Add(_Layer2_ListView);      //プレイリスト
                PL_Tab.TabPages[Count - 1].Controls.Add(L2_Add);             //コンテンツ追加
                PL_Tab.TabPages[Count - 1].Controls.Add(L2_Delete);          //コンテンツ削除
                PL_Tab.TabPages[Count - 1].Controls.Add(L2_Up);              //コンテンツ移動 up
                PL_Tab.TabPages[Count - 1].Controls.Add(L2_Down);            //コンテンツ移動 down
                PL_Tab.TabPages[Count - 1].Controls.Add(L2_Property);        //コンテンツプロパティ変更
                PL_Tab.TabPages[Count - 1].Controls.Add(L2_View);            //コンテンツプレビュー

                SetPlayListSize(_Layer2_ListView, PL_Tab.TabPages[Count - 1].Height - 5);
            }
            if (_currentProgram.Layout.Layers[2].Enabled)
            {
                PL_Tab.TabPages.Add(string.Format(Properties.Resources.ProgramCtrl_Layer, Count + 1));
                Count = PL_Tab.TabPages.Count;
                PL_Tab.TabPages[Count - 1].Name = "Layer3_Tab";
                if (PL_Tab.ImageList.Images.Count >= 3) {
                    PL_Tab.TabPages[Count - 1].ImageIndex = 2;
                }

                PL_Tab.TabPages[Count - 1].BackColor = Color.White;

                PL_Tab.TabPages[Count - 1].Controls.Add(_Layer3_ListView);      //プレイリスト
                PL_Tab.TabPages[Count - 1].Controls.Add(L3_Add);             //コンテンツ追加
                PL_Tab.TabPages[Count - 1].Controls.Add(L3_Delete);          //コンテンツ削除
                PL_Tab.TabPages[Count - 1].Controls.Add(L3_Up);              //コンテンツ移動 up
                PL_Tab.TabPages[Count - 1].Controls.Add(L3_Down);            //コンテンツ移動 down
                PL_Tab.TabPages[Count - 1].Controls.Add(L3_Property);        //コンテンツプロパティ変更
                PL_Tab.TabPages[Count - 1].Controls.Add(L3_View);            //コンテンツプレビュー

                SetPlayListSize(_Layer3_ListView, PL_Tab.TabPages[Count - 1].Height - 5);
            }
            if (_currentProgram.Layout.Layers[3].Enabled)
            {
                PL_Tab.TabPages.Add(string.Format(Properties.Resources.ProgramCtrl_Layer, Count + 1));
                Count = PL_Tab.TabPages.Count;
                PL_Tab.TabPages[Count - 1].Name = "Layer4_Tab";
                if (PL_Tab.ImageList.Images.Count >= 4) {
                    PL_Tab.TabPages[Count - 1].ImageIndex = 3;
                }

                PL_Tab.TabPages[Count - 1].BackColor = Color.White;

                PL_Tab.TabPages[Count - 1].Controls.Add(_Layer4_ListView);      //プレイリスト
                PL_Tab.TabPages[Count - 1].Controls.Add(L4_Add);             //コンテンツ追加
                PL_Tab.TabPages[Count - 1].Controls.Add(L4_Delete);          //コンテンツ削除
                PL_Tab.TabPages[Count - 1].Controls.Add(L4_Up);              //コンテンツ移動 up
                PL_Tab.TabPages[Count - 1].Controls.Add(L4_Down);            //コンテンツ移動 down
                PL_Tab.TabPages[Count - 1].Controls.Add(L4_Property);        //コンテンツプロパティ変更
                PL_Tab.TabPages[Count - 1].Controls.Add(L4_View);            //コンテンツプレビュー

                SetPlayListSize(_Layer4_ListView, PL_Tab.TabPages[Count - 1].Height - 5);
            }
            if (_currentProgram.Layout.Layers[4].Enabled)
            {
                // The audio tab has a fixed title and no icon. GetPlayList_Index maps its "Audio"
                // name prefix to layer 4.
                PL_Tab.TabPages.Add(Properties.Resources.ProgramCtrl_AudioLayer);
                Count = PL_Tab.TabPages.Count;
                PL_Tab.TabPages[Count - 1].Name = "AudioLayer_Tab";

                PL_Tab.TabPages[Count - 1].BackColor = Color.White;

                PL_Tab.TabPages[Count - 1].Controls.Add(_AudioLayer_ListView);      //プレイリスト
                PL_Tab.TabPages[Count - 1].Controls.Add(LA_Add);             //コンテンツ追加
                PL_Tab.TabPages[Count - 1].Controls.Add(LA_Delete);          //コンテンツ削除
                PL_Tab.TabPages[Count - 1].Controls.Add(LA_Up);              //コンテンツ移動 up
                PL_Tab.TabPages[Count - 1].Controls.Add(LA_Down);            //コンテンツ移動 down
                PL_Tab.TabPages[Count - 1].Controls.Add(LA_Property);        //コンテンツプロパティ変更
                PL_Tab.TabPages[Count - 1].Controls.Add(LA_View);            //コンテンツプレビュー

                SetPlayListSize(_AudioLayer_ListView, PL_Tab.TabPages[Count - 1].Height - 5);
            }
        }

        /// <summary>
        /// プレイリスト初期化
        /// </summary>
        private void InitPlayLists()
        {
            // The five playlists are configured identically; their contents are filled later by
            // the Reload_LayerNLV methods.
            _Layer1_ListView = new Program_ListView();
            Init_PlayList(_Layer1_ListView);

            _Layer2_ListView = new Program_ListView();
            Init_PlayList(_Layer2_ListView);

            _Layer3_ListView = new Program_ListView();
            Init_PlayList(_Layer3_ListView);

            _Layer4_ListView = new Program_ListView();
            Init_PlayList(_Layer4_ListView);

             _AudioLayer_ListView = new Program_ListView();
            Init_PlayList(_AudioLayer_ListView);
        }

        /// <summary>
        /// プレイリスト生成
        /// </summary>
        /// <param name="lv"></param>
        private void Init_PlayList(Program_ListView lv)
        {
            // All playlists share these handlers, which work on whichever list raised the event.
            lv.MouseClick += PL_MouseClick;
            lv.SelectedIndexChanged += PL_SelectedChanged;
            lv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lv.SmallImageList = IconList;

            // Anchored top, bottom and left, so the list stretches vertically with the tab while
            // keeping its width.
            lv.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)); //リサイズ時
            lv.Location = new Point(3, 3);

            // Columns are play number, name, duration and encode state, filled in this order by
            // GetPlayListViewItems. Their widths are set in SetPlayListSize once the tab's size is
            // known.
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_PlayNumber);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_FileName);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_PlayTime);
            lv.Columns.Add(Properties.Resources.ProgramCtrl_ListViewColumns_FileState);
        }

        private void SetPlayListSize(Program_ListView lv, int height)
        {
            lv.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)); //リサイズ時
            lv.Size = new Size(All_Listview.Width, height);

            // The four columns take 14%, 30%, 20% and 35% of the list width. A 500-pixel list gets
            // 70, 150, 100 and 175 pixels.
            lv.Columns[0].Width = (int)(lv.Width * 0.14);
            lv.Columns[1].Width = (int)(lv.Width * 0.3);
            lv.Columns[2].Width = (int)(lv.Width * 0.2);
            lv.Columns[2].TextAlign = HorizontalAlignment.Right;
            lv.Columns[3].Width = (int)(lv.Width * 0.35);
        }

        /// <summary>
        /// プログラムリスト初期化
        /// </summary>
        private void InitItemListView()
        {
            _programList = new CommonItemListView();
            // The program list is bound to the project's program manager. Its create, remove,
            // rename and can-change callbacks go to CreateNewProgram, RemoveProgram, RenameProgram
            // and CanProgramChange. Its optional button runs LayoutPreviewButton_Click.
            _programList.InitializeButtonNames(Properties.Resources.Button_CreateProgram, Properties.Resources.Button_Delete_forProram, Properties.Resources.Button_Rename);
            _programList.ListName = Properties.Resources.Label_Program_List;
            _programList.Size = ItemListPanel.Size;
            _programList.SetDataSource(_myProject.ProgramMgr);
            _programList.SetCallbacks(CreateNewProgram, RemoveProgram, RenameProgram, CanProgramChange);
            _programList.SetupOptionalButton(Properties.Resources.ProgramCtrl_LayoutPreview, LayoutPreviewButton_Click, true);

            // On each selection change the chosen program is loaded afresh from the program
            // manager, the playlist tabs are rebuilt and the status text is updated. A negative
            // SelectedId means nothing is selected, which clears _currentProgram and the tabs.
            // SetOpButtonStatus runs in both cases.
            _programList.ItemSelectionChanged += (sender, e) =>
            {
                var currentId = _programList.SelectedId;
                GetSourceContents_ListView();

                if (currentId >= 0)
                {
                    // All playlist buttons go off first; UpdateProgramPanel then turns the Add
                    // buttons back on for the newly loaded program.
                    PLButtons_Disable();
                    _currentProgram = _myProject.ProgramMgr.Load(currentId);
                    SetPlayListTab();
                    UpdateProgramPanel();
                    SetStatusMessage(CreateMessage());
                }
                else 
                {
                    _currentProgram = null;
                    SetPlayListTab();
                }

                SetOpButtonStatus();
            };

            // The icon column shows the layout image of the program in each row. Rows are matched
            // to programs by their position in the manager's enumeration, and a row past the end
            // shows no image.
            _programList.AddIconColumn(
                row =>
                {
                    if (_myProject.ProgramMgr.Count() > row)
                    {
                        var program = _myProject.ProgramMgr.ToList()[row];
                        return _myProject.LayoutImageMgr.GetImage(program.Layout);
                    }
                    return null;
                },
                0, 0
                );

            _programList.RowHeight = 40;

            int columnSize = _programList.GetEditingColumnSize();
            // Integer scaling: the width is multiplied by DpiHelper.Dpi, then divided by 100. A
            // width of 80 with a Dpi of 150 becomes 120.
            columnSize = columnSize * DpiHelper.Dpi / 100;
            _programList.SetEditingColumnSize(columnSize);
            ItemListPanel.Controls.Add(_programList);

            SetOpButtonStatus();
        }


        /// <summary>
        /// プログラム作成
        /// </summary>
        /// <returns></returns>
        private ContentsProgram CreateNewProgram()
        {
            // Creation stops at ProgramMaxNum. Returning null, as on a cancelled dialog, tells the
            // program list that nothing was created.
            if (!CheckProgramNumber()) return null;

            LayerLayoutInfo layerInfo = null;
            using (var dialog = new Dialog_CreateProgram(_layoutDataList, _myProject.Config.MultiLayerSupport))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    layerInfo = dialog.SelectLayer;
                }
                else
                {
                    return null;
                }
            }

            // Picks the first free name: the default name, then the default name followed by " 2",
            // " 3" and so on. With the default name and "… 2" already taken, the new program gets
            // "… 3".
            int i = 2;
            string name = Properties.Resources.Program_DefualtName;
            while (_myProject.ProgramMgr.Where(c => c.Name == name).Any())
            {
                name = Properties.Resources.Program_DefualtName + " " + (i++).ToString();
            }

            _currentProgram = new ContentsProgram();
            _currentProgram.Name = name;
            _currentProgram.Layout = layerInfo.layout;

            // The new program is saved at once, so it exists in the manager before the list shows
            // it. ProgramNumUpdate is then raised.
            _myProject.ProgramMgr.Save(_currentProgram, _myProject.ContentsFileMgr);

            ProgramUpdate();

            return _currentProgram;
        }

        /// <summary>
        /// プログラム削除
        /// </summary>
        private bool RemoveProgram(int programId)
        {        
            // Because the condition short-circuits, a program used by any timetable skips the
            // confirmation and goes straight to Remove. Otherwise Remove runs only if the user
            // answers Yes, and answering No returns false with nothing changed.
            if (_myProject.TimetableMgr.SearchUsingTimetables(programId).Count() > 0 ||
                 MessageBox.Show(Properties.Resources.ProgramCtrl_DelCheck, 
                                 Properties.Resources.MsgBox_Title_Confirm,
                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.Yes)
            {
                // On success, the editing flag and Save button are reset and the panel refreshed.
                // On failure, the program is loaded again to build an error message that names it,
                // and false is returned.
                bool ret = _myProject.ProgramMgr.Remove(programId, _myProject.ContentsFileMgr);
                if (ret)
                {
                    _programList.ItemEditing = false;
                    SaveBtn.Enabled = false;
                    UpdateProgramPanel();
                    ProgramUpdate();
                    
                    return ret;
                }

                var program = _myProject.ProgramMgr.Load(programId);
                MessageBox.Show(CreateDeleteFailureText.Program_Single_Msg(program), Properties.Resources.MsgBox_Title_Error,
                                                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return ret;
            }

            return false;
        }

        /// <summary>
        /// プログラム名変更
        /// </summary>
        private bool RenameProgram(int programId, string newName)
        {
            // Names longer than Common_NameLength are refused with false. A duplicate reported by
            // Rename shows an error but still returns true. In both Rename outcomes
            // _currentProgram is loaded again, so it carries whatever name is stored.
            if (newName.Length > Properties.Settings.Default.Common_NameLength)
            {
                MessageBox.Show(
                    Properties.Resources.ProgramCtrl_NameLengthError, 
                    Properties.Resources.MsgBox_Title_Error, 
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            if (_myProject.ProgramMgr.Rename(programId, newName))
            {
                _currentProgram = _myProject.ProgramMgr.Load(programId);
                UpdateProgramPanel();
            }
            else
            {
                MessageBox.Show(
                    Properties.Resources.ProgramCtrl_Name_Duplication, 
                    Properties.Resources.MsgBox_Title_Error, 
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                _currentProgram = _myProject.ProgramMgr.Load(programId);
            }

            return true;
        }

        /// <summary>
        /// プログラムが変更可能かチェック
        /// </summary>
        private bool CanProgramChange()
        {
            // Asks the user to save or discard pending edits. Returns false only when the user
            // cancels or the save fails, which stops the program list from switching programs.
            bool ret = CheckProgramEditing();
            if (ret == true)
            {
                UpdateProgramPanel();
            }
            return ret;
        }


        private void LayoutPreviewButton_Click(object sender, EventArgs e)
        {
            // Without a selected program there is nothing to preview.
            if (_currentProgram == null) { return; }

            using (var dialog = new Dialog_ProgramPreview(_myProject, _currentProgram))
            {
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// ライブラリ表示非表示ボタンクリック
        /// </summary>
        private void Library_Button_Click(object sender, EventArgs e)
        {
            // Flips the ShowLibrary setting and applies the matching layout at once.
            if (Properties.Settings.Default.ShowLibrary == true) { Properties.Settings.Default.ShowLibrary = false; }
            else { Properties.Settings.Default.ShowLibrary = true; }

            if (Properties.Settings.Default.ShowLibrary == true) { ShowLibrary(); }
            else { HideLibrary(); }
        }

        /// <summary>
        /// ライブラリの状態を表示非表示に合わせて更新する
        /// </summary>
        private void Library_SetState()
        {
            // Applies the saved setting at load time and also sets the toggle button's image to
            // match.
            if(Properties.Settings.Default.ShowLibrary == true)
            {
                ShowLibrary();
                SL_StateChange_Button.SetShowImage();
            }
            else
            {
                HideLibrary();
                SL_StateChange_Button.SetHideImage();
            }
        }

        private void ShowLibrary()
        {
            Library_Label.Text = Properties.Resources.ProgramCtrl_HideLibrary;
            // Places the playlist panel just below the register button and stretches it to one
            // pixel above the Save button. With the register button at y 300 and 30 tall, and Save
            // at y 700, the panel spans y 331 to 699, a height of 368.
            PlayList_Panel.Location = new Point(Source_Panel.Location.X, (SL_Regist_Btn.Location.Y + SL_Regist_Btn.Size.Height + 1));
            PlayList_Panel.Size = new Size(Source_Panel.Width, (SaveBtn.Location.Y - 1 - PlayList_Panel.Location.Y));
            Source_Panel.Visible = true;
            SL_Regist_Btn.Visible = true;
        }

        private void HideLibrary()
        {
            Library_Label.Text = Properties.Resources.ProgramCtrl_ShowLibrary;
            // With the library hidden, the panel starts just below the toggle button and takes
            // over the height the library used.
            PlayList_Panel.Location = new Point(Source_Panel.Location.X, (SL_StateChange_Button.Location.Y + SL_StateChange_Button.Height + 1));
            PlayList_Panel.Size = new Size(Source_Panel.Width, (SaveBtn.Location.Y - 1 - PlayList_Panel.Location.Y));
            Source_Panel.Visible = false;
            SL_Regist_Btn.Visible = false;
        }

        /// <summary>
        /// プログラム保存ボタンクリック
        /// </summary>
        private void SaveProgram_Btn_Click(object sender, EventArgs e)
        {
            SaveProgram();
        }

        /// <summary>
        /// プレイリストタブを選択した場合も、リストの選択をキャンセルする
        /// </summary>
        private void PlayListTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the selection in every playlist, not only the visible one, so no selection
            // stays in a tab that is now hidden. The status text is rebuilt because it describes
            // the layer of the newly selected tab.
            _Layer1_ListView.SelectedIndices.Clear();
            _Layer2_ListView.SelectedIndices.Clear();
            _Layer3_ListView.SelectedIndices.Clear();
            _Layer4_ListView.SelectedIndices.Clear();
            _AudioLayer_ListView.SelectedIndices.Clear();
            SetStatusMessage(CreateMessage());
        }

        /// <summary>
        /// ライブラリボタン配列を有効化する
        /// </summary>
        private void LibraryBtn_Enable()
        {
            foreach (Button bt in LibraryButtonArray)
            {
                bt.Enabled = true;
            }
        }

        /// <summary>
        /// ライブラリボタン配列を無効化する
        /// </summary>
        private void LibraryBtn_Disable()
        {
            foreach (Button bt in LibraryButtonArray)
            {
                bt.Enabled = false;
            }
        }

        /// <summary>
        /// ライブラリ追加ボタンが押された時、注意書き付の
        /// コンテキストメニュー(追加するファイル選択用)を表示する
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            // Shows the file-type menu just under whichever of the eight library Add buttons was
            // pressed.
            Button bt = sender as Button;
            if (bt == null) return;
            SLContextMenu.Show(bt, new Point(0, bt.Height));
        }

        /// <summary>
        /// ライブラリ追加ボタン(ファイル選択)より呼び出される
        /// ファイル選択ベースのメニューが、コンテキストメニューより選択された時
        /// </summary>
        private void SLMenu_File_Click(object sender, EventArgs e)
        {
            // After registering, switches the library to the tab that shows the new files; nothing
            // changes if registration was cancelled or empty.
            SL_Tab_ChangeShowTab(Show_AddContentsDialog());
        }

        /// <summary>
        /// ライブラリ追加ボタン(画像スクロール)より呼び出される
        /// </summary>
        private void SLMenu_PictureScroll_Click(object sender, EventArgs e)
        {
            SL_Tab_ChangeShowTab(Show_AddScrollDialog());
        }

        /// <summary>
        /// ライブラリ追加ボタン(テロップ)より呼び出される
        /// </summary>
        private void SLMenu_TextScroll_Click(object sender, EventArgs e) 
        {
            CreateTelopDialog dialog = new CreateTelopDialog(_myProject);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The dialog has already saved the telop to SavedPath. That path is registered as
                // a source entry, the library reloaded, and the entry found again by name to pick
                // its tab.
                string filename = dialog.SavedPath;
                _myProject.ContentsFileMgr.CreateTeropSourceEntry(filename);
                Reload_Library();
                SL_Tab_ChangeShowTab(_myProject.ContentsFileMgr.FindSourceFile(filename));
            }
            dialog.Dispose();
        }

        /// <summary>
        /// ライブラリ追加ボタン(Webページ)より呼び出される
        /// </summary>
        private void SLMenu_WebPage_Click(object sender, EventArgs e)
        {
            SourceFile sf = Show_AddWebPageDialog();
            SL_Tab_ChangeShowTab(sf);
        }


        /// <summary>
        /// ライブラリ削除ボタン
        /// </summary>
        private void SL_Del_Btn_Click(object sender, EventArgs e)
        {
            Delete_SourceContents();
        }

        /// <summary>
        /// ライブラリ登録ボタン
        /// </summary>
        private void SL_Regist_Btn_Click(object sender, EventArgs e)
        {
            /*リスト取得*/
            ListView lv = GetSourceContents_ListView();
            if (lv == null)
            {
                return;
            }

            // Sends the selected library files to the playlist of the selected tab. Without a tab
            // GetPlayList_Index gives -1, and PLContents_AddList then does nothing.
            SourceFile[] fileList = GetSelectedFiles(lv);

            /*登録リストに追加*/
            int layerNum = GetPlayList_Index();
            PLContents_AddList(fileList, layerNum);
        }

        /// <summary>
        /// リストクリック時の処理
        /// </summary>
        private void SL_MouseClick(object sender, MouseEventArgs e)
        {
            Program_ListView lv = (Program_ListView)sender;
            if (e.Button == MouseButtons.Right)
            {
                // The context menu appears only over a non-empty selection.
                if (lv.SelectedIndices.Count <= 0)
                {
                    return;
                }
                SLMenu.Show(lv, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// ライブラリ登録メニュー
        /// </summary>
        private void SLMenu_Regist_Click(object sender, EventArgs e)
        {
            /*リスト取得*/
            ListView lv = GetSourceContents_ListView();
            if (lv == null)
            {
                return;
            }

            // Same path as the register button: selected library files go to the current layer's
            // playlist.
            SourceFile[] fileList = GetSelectedFiles(lv);

            /*登録リストに追加*/
            int layerNum = GetPlayList_Index();
            PLContents_AddList(fileList, layerNum);
        }

        /// <summary>
        /// ライブラリ削除メニュー
        /// </summary>
        private void SLMenu_Delete_Click(object sender, EventArgs e)
        {
            Delete_SourceContents();
        }

        /// <summary>
        /// リストの選択状態が変更された時の処理
        /// </summary>
        private void Listview_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is Program_ListView)
            {
                Program_ListView lv = (Program_ListView)sender;
                // Switches all library buttons together with the selection. The register button is
                // then turned off again while no program is open, because there is no playlist to
                // receive files.
                if (lv.SelectedIndices.Count == 0)
                {
                    LibraryBtn_Disable();
                }
                else
                {
                    LibraryBtn_Enable();

                    if (_currentProgram == null) {
                        this.SL_Regist_Btn.Enabled = false;
                    }

                }
            }
        }

        /// <summary>
        /// プレイリスト再読み込みボタン
        /// </summary>
        private void PL_Reload_Btn_Click(object sender, EventArgs e)
        {
            /*コンテンツリストリロード*/
            Load_PlayListContents();
        }

        /// <summary>
        /// プレイリストプレビューボタン
        /// </summary>
        private void PL_Preview_Btn_Click(object sender, EventArgs e)
        {
            PLContents_ShowFilePreview();
        }

        /// <summary>
        /// プレイリストプロパティボタン
        /// </summary>
        private void PL_Property_Btn_Click(object sender, EventArgs e)
        {
            PLContents_PropertyChange();
        }

        /// <summary>
        /// プレイリスト上へボタン
        /// </summary>
        private void PL_Up_Btn_Click(object sender, EventArgs e)
        {
            PLContents_SortUp();
        }

        /// <summary>
        /// プレイリスト下へボタン
        /// </summary>
        private void PL_Down_Btn_Click(object sender, EventArgs e)
        {
            PLContents_SortDown();
        }

        /// <summary>
        /// プレイリスト追加ボタン
        /// </summary>
        private void PL_Add_Btn_Click(object sender, EventArgs e)
        {
            // SetContextMenu enables the entries for the current layer before the menu opens under
            // the pressed button.
            PLButton bt = sender as PLButton;
            if (bt == null) return;
            SetContextMenu();
            PLContextMenu.Show(bt, new Point(0, bt.Height));
        }

        /// <summary>
        /// プレイリスト追加メニュー
        /// </summary>
        private void SetContextMenu()
        {
            if (_currentProgram == null) { return; }
            int Layer = GetPlayList_Index();
            if (Layer < 0) { return; }
            
            // The entries follow the rules of CheckRegisterFile: picture scroll needs the Video
            // flag, web page needs the Picture flag, and telop needs the Telop flag plus
            // multi-layer support. File open is always enabled because the chosen files are
            // filtered by layer later, in PLContents_AddList. The foreach cast holds because
            // PLContextMenu contains only menu items.
            var selectable_type = _currentProgram.Layout.Layers[Layer].SupportedContentsTypes;
            foreach (ToolStripMenuItem item in PLContextMenu.Items) {item.Enabled = false;}

            PLMenu_File.Enabled = true;
            if ((selectable_type & ContentsLayerTypeFlags.Video) != 0)
            {
                PLMenu_PictureScroll.Enabled = true;
            }
            if ((selectable_type & ContentsLayerTypeFlags.Telop) != 0 && _myProject.Config.MultiLayerSupport)
            {
                PLMenu_TextScroll.Enabled = true;
            }
            if ((selectable_type & ContentsLayerTypeFlags.Picture) != 0)
            {
                PLMenu_WebPage.Enabled = true;
            }
        }

        /// <summary>
        /// プレイリスト追加ボタン(ファイルを開く)
        /// </summary>
        private void FileMenu_File(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
            
                Regex regex;
                // The dialog filter and the regex both follow the multi-layer setting. The regex
                // is applied to each full chosen path and drops those that don't match.
                if (_myProject.Config.MultiLayerSupport)
                {
                    ofd.Filter = MediaTypeHelper.GetOpenDialogFilterString();
                    regex = new Regex(MediaTypeHelper.GetSupportedExtensionFilterRegexString(), RegexOptions.IgnoreCase);
                }
                else
                {
                    ofd.Filter = MediaTypeHelper.GetOpenDialogFilterString_NotSupportMultiLayer();
                    regex = new Regex(MediaTypeHelper.GetSupportedExtensionFilterRegexString_NotSupportMultiLayer(), RegexOptions.IgnoreCase);
                }

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    var files = new List<string>();
                    foreach (var file in ofd.FileNames)
                    {
                        if (regex.IsMatch(file))
                        {
                            files.Add(file);
                        }
                    }

                    // The files are registered into the library first and then added to the
                    // current layer through PLContents_AddDirect.
                    PLContents_AddDirect(files, GetPlayList_Index());
                }
            }
        }

        /// <summary>
        /// プレイリスト追加ボタン(画像スクロール)
        /// </summary>
        private void FileMenu_PictureScroll(object sender, EventArgs e)
        {
            var list = Show_AddScrollDialog();
            // A cancelled dialog gives null, and an empty selection gives nothing, so nothing is
            // added.
            if (list == null || list.Count() <= 0) { return; }

            PLContents_AddList(list, GetPlayList_Index());
        }

        /// <summary>
        /// プレイリスト追加ボタン(テロップ)
        /// </summary>
        private void FileMenu_TextScroll(object sender, EventArgs e)
        {
            CreateTelopDialog dialog = new CreateTelopDialog(_myProject);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string filename = dialog.SavedPath;
                // Unlike the library variant, the new telop goes straight into the current layer.
                // The library is reloaded only when the new entry is found.
                _myProject.ContentsFileMgr.CreateTeropSourceEntry(filename);
                SourceFile sf =_myProject.ContentsFileMgr.FindSourceFile(filename);
                if (sf != null)
                {
                    PLContents_Add(sf, GetPlayList_Index());
                    Reload_Library();
                }
            }
            dialog.Dispose();
        }

        /// <summary>
        /// プレイリスト追加ボタン(Webページ)
        /// </summary>
        private void PLMenu_WebPage_Click(object sender, EventArgs e)
        {
            SourceFile sf = Show_AddWebPageDialog();
            // A cancelled dialog yields null and adds nothing.
            if (sf != null)
            {
                PLContents_Add(sf, GetPlayList_Index());
            }
        }

        /// <summary>
        /// プレイリスト削除ボタン
        /// </summary>
        private void PL_Del_Btn_Click(object sender, EventArgs e)
        {
            PLContents_Delete();
        }

        /// <summary>
        /// プレイリストクリック時の処理
        /// </summary>
        private void PL_MouseClick(object sender, MouseEventArgs e)
        {
            Program_ListView lv = (Program_ListView)sender;
            if (e.Button == MouseButtons.Right)
            {
                if (lv.SelectedIndices.Count <= 0)
                {
                    return;
                }
                PLMenu.Show(lv, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// プレイリスト削除メニュー
        /// </summary>
        private void PLMenu_Delete_Click(object sender, EventArgs e)
        {
            PLContents_Delete();
        }

        /// <summary>
        /// プレイリスト下へメニュー
        /// </summary>
        private void PLMenu_Down_Click(object sender, EventArgs e)
        {
            PLContents_SortDown();
        }

        /// <summary>
        /// プレイリスト上へメニュー
        /// </summary>
        private void PLMenu_Up_Click(object sender, EventArgs e)
        {
            PLContents_SortUp();
        }

        /// <summary>
        /// プレイリストプロパティメニュー
        /// </summary>
        private void PLMenu_Property_Click(object sender, EventArgs e)
        {
            PLContents_PropertyChange();
        }

        /// <summary>
        /// プレイリストプレビューメニュー
        /// </summary>
        private void PLMenu_Preview_Click(object sender, EventArgs e)
        {
            PLContents_ShowFilePreview();
        }

        /// <summary>
        /// プレイリスト変換状態変更メニュー
        /// </summary>
        private void PLMenu_Reconvert_Click(object sender, EventArgs e)
        {
            PLContents_ChangeReconvertState();
        }

        /// <summary>
        /// プレイリスト選択状態変更
        /// </summary>
        private void PL_SelectedChanged(object sender, EventArgs e)
        {
            // Every playlist button on every layer is updated with the count from the list that
            // raised the event. The view and property menu entries need exactly one selected item.
            // For a single selected telop item, PLButtons_SetException then turns its view actions
            // off again.
            int Count = ((Program_ListView)sender).SelectedIndices.Count;

            foreach (PLButton button in PLButtonArray)
            {
                button.ButtonStateChange(Count);
            }

            if (Count == 1)
            {
                PLMenu_View.Enabled = true;
                PLMenu_Property.Enabled = true;
                PLButtons_SetException();
            }
            else
            {
                PLMenu_View.Enabled = false;
                PLMenu_Property.Enabled = false;
            }
        }


        /// <summary>
        /// PLボタン無効化
        /// </summary>
        private void PLButtons_Disable()
        {
            foreach (PLButton button in PLButtonArray)
            {
                button.Enabled = false;
            }
        }

        /// <summary>
        /// PL操作可能ボタン有効化
        /// </summary>
        private void PLButtons_SetEX()
        {
            foreach (PLButton button in PLButtonArray)
            {
                // Only Normal buttons are switched on here, which InitPLButtons assigns to the Add
                // buttons; selection-dependent buttons wait for PL_SelectedChanged.
                if (button.Type == PLButton_Type.Normal)
                {
                    button.Enabled = true;
                }
            }

            PLButtons_SetException();
        }

        private void PLButtons_SetException()
        {
            // Works on the first selected row of the current layer. It returns quietly when no
            // program, list or selection exists, or when the source file isn't found.
            if (_currentProgram == null) { return; }

            ListView lv =GetPlayList_ListView();
            if(lv == null || lv.SelectedIndices.Count <= 0) { return; }

            int index = lv.SelectedIndices[0];
            int layerIndex = GetPlayList_Index();
            // A row index equals the playlist item index, because GetPlayListViewItems builds one
            // row per item in playlist order.
            ContentsMap cm = _currentProgram.Playlists[layerIndex].Items[index];
            SourceFile sf = _myProject.ContentsFileMgr.GetSourceFile(cm.SourceFileId);

            if (sf == null) { return; }

            // Telop items get no preview, so all five View buttons and the view menu entry are
            // turned off.
            if (sf.Type == ContentsType.Telop)
            {
                L1_View.Enabled = false;
                L2_View.Enabled = false;
                L3_View.Enabled = false;
                L4_View.Enabled = false;
                LA_View.Enabled = false;

                PLMenu_View.Enabled = false;
            }
        }


        /// <summary>
        /// すべてのライブラリのリストビューを情報更新する
        /// </summary>
        private void Reload_Library()
        {
            // Rebuilds all eight library lists from the contents manager. It runs after every
            // registration, deletion, save or encode completion, so the lists mirror the manager.
            Reload_AllLV();
            Reload_VideoLV();
            Reload_PictureLV();
            Reload_AudioLV();
            Reload_TextScrollLV();
            Reload_PictureScrollLV();
            Reload_WebpageLV();
            Reload_PowerpointLV();
        }

        /// <summary>
        /// すべてのコンテンツのライブラリリストを情報更新する
        /// </summary>
        private void Reload_AllLV()
        {
            // One row per registered source of any type. Web pages show their title, or their name
            // when the title is blank; other types show the file name without its folder. The Tag
            // holds the source Id, which GetSelectedFiles reads back.
            var list = new List<ListViewItem>();
            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles)
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                if (file.Type == ContentsType.WebPage)
                {
                    if (string.IsNullOrWhiteSpace(file.Title))
                    {
                        item.Text = file.Name;
                    }
                    else
                    {
                        item.Text = file.Title;
                    }
                }
                else
                {
                    item.Text = Path.GetFileName(file.Name);
                }
                // Sub-items are the duration and then the full name, matching the duration and
                // path columns.
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;

                list.Add(item);
            }
            All_Listview.Reload(list);
            All_Listview.Refresh();

        }

        /// <summary>
        /// 動画ファイルのライブラリリストを情報更新する
        /// </summary>
        private void Reload_VideoLV()
        {
            var list = new List<ListViewItem>();

            // Only video sources; rows have the same layout as the All list.
            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.Video; }))
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                item.Text = Path.GetFileName(file.Name);
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;

                list.Add(item);
            }
            Video_Listview.Reload(list);
            Video_Listview.Refresh();

        }

        /// <summary>
        /// 画像ファイルのライブラリリストを情報更新する
        /// </summary>
        private void Reload_PictureLV()
        {
            var list = new List<ListViewItem>();
            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.Picture; }))
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                item.Text = Path.GetFileName(file.Name);
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;

                list.Add(item);
            }
            Picture_Listview.Reload(list);
            Picture_Listview.Refresh();
        }

        /// <summary>
        /// 音声ファイルのライブラリリストを情報更新する
        /// </summary>
        private void Reload_AudioLV()
        {
            var list = new List<ListViewItem>();
            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.Audio; }))
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                item.Text = Path.GetFileName(file.Name);
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;

                list.Add(item);
            }
            Audio_Listview.Reload(list);
            Audio_Listview.Refresh();
        }


        /// <summary>
        /// テロップ用テキストファイルのライブラリリストを情報更新する
        /// </summary>
        private void Reload_TextScrollLV()
        {
            var list = new List<ListViewItem>();

            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.Telop; }))
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                item.Text = Path.GetFileName(file.Name);
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));

                // The telop file is read again on every reload. If it can't be loaded, the status
                // column shows "-".
                TelopInfo telopinfo = TelopInfo.LoadFromFile(file.Name);
                if (telopinfo != null)
                {
                    // Colours are written as six hex digits: R 255, G 0, B 128 gives "#FF0080".
                    // The speed text comes from TelopInfo.GetScrollSpeedText.
                    item.SubItems.Add(
                        string.Format(
                                Properties.Resources.ProgramCtrl_TextScrollStatus,
                                TelopInfo.GetScrollSpeedText(telopinfo.MovingPixelsPerFrame),
                                string.Format("#{0:X2}{1:X2}{2:X2}", telopinfo.BackgroundColor.R, telopinfo.BackgroundColor.G, telopinfo.BackgroundColor.B),
                                string.Format("#{0:X2}{1:X2}{2:X2}", telopinfo.ForegroundColor.R, telopinfo.ForegroundColor.G, telopinfo.ForegroundColor.B)
                            )
                        );
                }
                else
                {
                    item.SubItems.Add("-");
                }

                item.SubItems.Add(file.Name);

                item.Tag = file.Id;
                list.Add(item);
            }

            TextScroll_Listview.Reload(list);
            TextScroll_Listview.Refresh();
        }

        /// <summary>
        /// ピクチャースクロール用リストビューを更新する
        /// </summary>
        private void Reload_PictureScrollLV()
        {
            var list = new List<ListViewItem>();

            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.ScrollPicture; }))
            {
                ListViewItem item = new ListViewItem();

                // The cast needs every ScrollPicture-type source to be a ScrollPictureSource. Its
                // speed and background colour fill the status column, using the same helpers as
                // telops.
                ScrollPictureSource src = (ScrollPictureSource)file;

                item.ImageIndex = GetImageIndexNumber(file);
                item.Text = Path.GetFileName(file.Name);
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(
                    string.Format(
                        Properties.Resources.ProgramCtrl_PictureScrollStatus, 
                        TelopInfo.GetScrollSpeedText(src.MovingPixelsPerFrame),
                        string.Format("#{0:X2}{1:X2}{2:X2}", src.BackgroundColor.R, src.BackgroundColor.G, src.BackgroundColor.B)
                        )
                    );
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;
                list.Add(item);
            }

            PictureScroll_Listview.Reload(list);
           PictureScroll_Listview.Refresh();
        }

        /// <summary>
        /// ウェブページ用リストビューを更新する
        /// </summary>
        private void Reload_WebpageLV()
        {
            var list = new List<ListViewItem>();

            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.WebPage; }))
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                // Shows the title when set, otherwise the name.
                if (string.IsNullOrEmpty(file.Title))
                {
                    item.Text = file.Name;
                }
                else
                {
                    item.Text = file.Title;
                }
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;

                list.Add(item);
            }
            Webpage_Listview.Reload(list);
            Webpage_Listview.Refresh();
        }

        /// <summary>
        /// パワーポイント用リストビューを更新する
        /// </summary>
        private void Reload_PowerpointLV()
        {
            var list = new List<ListViewItem>();
            foreach (SourceFile file in _myProject.ContentsFileMgr.SourceFiles.Where(src => { return src.Type == ContentsType.PowerPoint; }))
            {
                ListViewItem item = new ListViewItem();

                item.ImageIndex = GetImageIndexNumber(file);
                item.Text = Path.GetFileName(file.Name);
                item.SubItems.Add(Program_ListView.GetDurationString(file.Duration));
                item.SubItems.Add(file.Name);

                item.Tag = file.Id;

                list.Add(item);
            }
            Powerpoint_Listview.Reload(list);
            Powerpoint_Listview.Refresh();
        }

        /// <summary>
        /// プレイリストコンテンツ情報の更新
        /// </summary>
        private void Load_PlayListContents()
        {
            // Without a program the tabs are cleared instead of reloaded.
            if (_currentProgram == null)
            {
                SetPlayListTab();
                return;
            }

            Reload_Layer1LV();
            Reload_Layer2LV();
            Reload_Layer3LV();
            Reload_Layer4LV();
            Reload_AudioLayerLV();
        }
        private void ConvertCFMgr_CompleteFileEncode(object sender, EventArgs e)
        {
            // Invoke runs the reloads on the thread that owns the control and waits for them to
            // finish. It needs a window handle, so events that arrive before the handle exists or
            // after it is destroyed are dropped.
            if (this.IsHandleCreated)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    Reload_Library();
                    Load_PlayListContents();
                });
            }
        }
        /// <summary>
        /// レイヤー1 リストビュー初期化
        /// </summary>
        private void Reload_Layer1LV()
        {
            // Reloads only enabled layers; the reload draws on the in-memory program, so unsaved
            // edits show.
            if (_currentProgram.Layout.Layers[0].Enabled == false) { return; }

            _Layer1_ListView.Reload(GetPlayListViewItems(_currentProgram.Playlists[0].Items));
            _Layer1_ListView.Refresh();
        }

        /// <summary>
        /// レイヤー2 リストビュー初期化
        /// </summary>
        private void Reload_Layer2LV()
        {
            // Layers 2 to 4 and the audio layer are also skipped without multi-layer support.
            if ((_currentProgram.Layout.Layers[1].Enabled == false) || (_myProject.Config.MultiLayerSupport == false)) { return; }

            _Layer2_ListView.Reload(GetPlayListViewItems(_currentProgram.Playlists[1].Items));
            _Layer2_ListView.Refresh();
        }

        /// <summary>
        /// レイヤー3 リストビュー初期化
        /// </summary>
        private void Reload_Layer3LV()
        {
            if ((_currentProgram.Layout.Layers[2].Enabled == false) || (_myProject.Config.MultiLayerSupport == false)) { return; }

            _Layer3_ListView.Reload(GetPlayListViewItems(_currentProgram.Playlists[2].Items));
            _Layer3_ListView.Refresh();
        }

        /// <summary>
        /// レイヤー4 リストビュー初期化
        /// </summary>
        private void Reload_Layer4LV()
        {
            if ((_currentProgram.Layout.Layers[3].Enabled == false) || (_myProject.Config.MultiLayerSupport == false)) { return; }

            _Layer4_ListView.Reload(GetPlayListViewItems(_currentProgram.Playlists[3].Items));
            _Layer4_ListView.Refresh();
        }

        /// <summary>
        /// 音声レイヤー用 リストビュー初期化
        /// </summary>
        private void Reload_AudioLayerLV()
        {
            if ((_currentProgram.Layout.Layers[4].Enabled == false) || (_myProject.Config.MultiLayerSupport == false)) { return; }

            _AudioLayer_ListView.Reload(GetPlayListViewItems(_currentProgram.Playlists[4].Items));
            _AudioLayer_ListView.Refresh();
        }

        private List<ListViewItem> GetPlayListViewItems(List<ContentsMap> list)
        {
            var itemlist = new List<ListViewItem>();

            // Numbers start at 1 and have three digits: 1 becomes "001" and 12 becomes "012".
            int Count = 1;
            foreach (ContentsMap cm in list)
            {
                SourceFile sf = _myProject.ContentsFileMgr.GetSourceFile(cm.SourceFileId);
                ContentsFile cf = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);

                ListViewItem item = new ListViewItem();

                // Passing true lets a lost source still show its type icon when its contents file
                // is encoded.
                item.ImageIndex = GetImageIndexNumber(sf, cf, true);
                item.Text = Count++.ToString("000");

                if (sf.Type == ContentsType.WebPage)
                {
                    if (string.IsNullOrWhiteSpace(sf.Title))
                    {
                        item.SubItems.Add(sf.Name);
                    }
                    else
                    {
                        item.SubItems.Add(sf.Title);
                    }
                }
                else
                {
                    item.SubItems.Add(Path.GetFileName(sf.Name));
                }
                
                // A PlaybackTime of 0 means no per-item time is set, so the source's own duration
                // is shown.
                if (cm.PlaybackTime == 0)
                {
                    item.SubItems.Add(Program_ListView.GetDurationString(sf.Duration));
                }
                else
                {
                    item.SubItems.Add(Program_ListView.GetDurationString(cm.PlaybackTime));
                }
                item.SubItems.Add(GetEncodeStateString(_myProject, cm.ContentsId));

                itemlist.Add(item);
            }
            return itemlist;
        }

        private void SourceContentsTab_DragEnter(object sender, DragEventArgs e)
        {
            // Recomputed on every enter. For drags that carry no files the effect is not set here.
            _dropValidFiles.Clear();
            /*DataFormatで、Drop可能なデータかどうかチェック*/
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] dropData = (string[])e.Data.GetData(DataFormats.FileDrop);
                _dropValidFiles = CheckValidFiles(dropData.ToList<string>());

                if (_dropValidFiles.Count > 0)
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// D＆D対応の拡張子かどうかチェック
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private List<string> CheckValidFiles(List<string> files)
        {
            List<string> validFiles = new List<string>();

            // The regex is matched against the extension only, including its dot as
            // Path.GetExtension returns it, and ignores case. The filter follows the multi-layer
            // setting.
            string validFilterString = "";
            if(_myProject.Config.MultiLayerSupport)
            {
                validFilterString = MediaTypeHelper.GetFilterString();
            }
            else
            {
                validFilterString = MediaTypeHelper.GetFilterString_NotSupportMultiLayer();
            }
            var regex = new Regex(validFilterString, RegexOptions.IgnoreCase);

            foreach (string file in files)
            {
                if (regex.IsMatch(Path.GetExtension(file)))
                {
                    validFiles.Add(file);
                }
            }

            return validFiles;
        }

        /// <summary>
        /// [ソースコンテンツ]タブ上にドラッグされたファイルの拡張子が
        /// コンテンツファイルのいずれかに該当すれば、コンテンツファイルとして登録する
        /// </summary>
        private void SourceContentsTab_DragDrop(object sender, DragEventArgs e)
        {
            // Registers the files accepted at DragEnter and then switches to the tab that shows
            // them.
            SL_Tab_ChangeShowTab(RegSourceContents(_dropValidFiles));
        }

        /// <summary>
        /// リスト上でマウスの左ボタンを押した時、リストドラッグ状態へ移行する準備を行う。
        /// </summary>
        private void ListView_MouseDown(object sender, MouseEventArgs e)
        {
            // A drag can start only from an existing selection. The stored point arms
            // ListView_DragStart until the button is released.
            if (e.Button == MouseButtons.Left)
            {
                ListView lv = (ListView)sender;
                if (lv.SelectedIndices.Count <= 0) { return; }

                _mouseDownPoint = new Point(e.X, e.Y);
            }
        }

        /// <summary>
        /// リスト上にてマウスの左ボタンを離した時、
        /// マウスの左ボタンを押す前に行っていた準備を解除する
        /// </summary>
        private void ListView_MouseUp(object sender, MouseEventArgs e)
        {
            // Disarms the drag so mouse moves without a pressed button start nothing.
            _mouseDownPoint = Point.Empty;
        }

        /// <summary>
        /// 移動するマウスを検知し、
        /// 左クリック開始位置から十分に動いた時、それをドラッグ開始と判断する
        /// 開始条件を満たしたとき、ドラッグを開始する
        /// </summary>
        private void ListView_DragStart(object sender, MouseEventArgs e)
        {
            if (_mouseDownPoint == Point.Empty) return;

            // The rectangle is centred on the press point. With a DragSize of 4×4 and a press at
            // (100, 50), it covers x 98–101 and y 48–51. A move to (101, 49) stays inside and does
            // nothing, while a move to (103, 50) starts the drag.
            Rectangle dragRect = new Rectangle(
                _mouseDownPoint.X - SystemInformation.DragSize.Width / 2,
                _mouseDownPoint.Y - SystemInformation.DragSize.Height / 2,
                SystemInformation.DragSize.Width,
                SystemInformation.DragSize.Height);

            if (dragRect.Contains(e.X, e.Y)) { return; }

            ListView lv = (ListView)sender;

            SourceFile[] list = GetSelectedFiles(lv);
            if (list.Count() <= 0) { return; }

            // The data is a SourceFile array, the type that Check_DataPresent and
            // PlayListTab_DragDrop look for.
            lv.DoDragDrop(list, DragDropEffects.Copy);
        }

        /// <summary>
        /// ドラッグされたものがプレイリスト追加に適したものをチェックする
        /// </summary>
        private void Check_DataPresent(object sender, DragEventArgs e)
        {
            // Gives the playlist tabs focus while something is dragged over them.
            PL_Tab.Select();

            if (_currentProgram == null) { e.Effect = DragDropEffects.None; return; }

            // Drags from the library carry SourceFile arrays and are accepted as they are.
            // External file drops are filtered into _dropValidFiles, as in the library's
            // DragEnter; anything else is refused.
            if (e.Data.GetDataPresent(typeof(SourceFile[])))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                _dropValidFiles.Clear();
                string[] dropData = (string[])e.Data.GetData(DataFormats.FileDrop);
                _dropValidFiles = CheckValidFiles(dropData.ToList<string>());

                if (_dropValidFiles.Count > 0)
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// プレイリスト領域にドロップした時にプレイリストに追加する
        /// </summary>
        private void PlayListTab_DragDrop(object sender, DragEventArgs e)
        {
            // A layer of -1 makes PLContents_AddList return early.
            int layer = GetPlayList_Index();
            if (e.Data.GetDataPresent(typeof(SourceFile[])))
            {
                /*ソースコンテンツからのドラッグ&ドロップの場合*/
                SourceFile[] files = (SourceFile[])e.Data.GetData(typeof(SourceFile[]));
                PLContents_AddList(files, layer);
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // External files are first registered into the library through
                // PLContents_AddDirect, then added.
                PLContents_AddDirect(_dropValidFiles, layer);
            }
        }

        /// <summary>
        /// スクロールダイアログを表示する
        /// </summary>
        private SourceFile[] Show_AddScrollDialog()
        {
            SourceFile[] sflist = null;

            int speed = 0;
            Color BGColor = Color.Black;

            using(Dialog_ScrollSetting setting = new Dialog_ScrollSetting())
            {
                // The speed and colour dialog comes first. Cancel aborts before any file dialog,
                // and any other result carries on with its speed and colour.
                if( setting.ShowDialog() == DialogResult.Cancel )
                {
                    return null;
                }
                speed = setting.Speed;
                BGColor = setting.BGColor;    
            }


            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                // The filter offers bmp, png, jpeg, jpe and jpg; the RegexPictureFile setting then
                // checks each chosen path again.
                ofd.Filter = Properties.Resources.FileFilter_PictureFile + "(*.bmp;*.png;*.jpeg;*.jpe;*.jpg)|*.bmp;*.png;*.jpeg;*.jpe;*.jpg";

                var list = new List<string>();
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    var regex = new Regex(Properties.Settings.Default.RegexPictureFile, RegexOptions.IgnoreCase);
                    foreach (string file in ofd.FileNames)
                    {
                        if (regex.IsMatch(file))
                        {
                            list.Add(file);
                        }
                    }

                    // Registration happens only when the file dialog returns OK; otherwise null is
                    // returned.
                    sflist = RegScrollPicture(list, speed, BGColor);
                }
            }

            return sflist;
        }

        /// <summary>
        /// コンテンツ登録ダイアログを表示する
        /// </summary>
        /// <returns></returns>
        private SourceFile[] Show_AddContentsDialog()
        {
            SourceFile[] sflist = null;
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;

                Regex regex;
                if (_myProject.Config.MultiLayerSupport)
                {
                    ofd.Filter = MediaTypeHelper.GetOpenDialogFilterString();
                    regex = new Regex(MediaTypeHelper.GetSupportedExtensionFilterRegexString(), RegexOptions.IgnoreCase);
                }
                else
                {
                    ofd.Filter = MediaTypeHelper.GetOpenDialogFilterString_NotSupportMultiLayer();
                    regex = new Regex(MediaTypeHelper.GetSupportedExtensionFilterRegexString_NotSupportMultiLayer(), RegexOptions.IgnoreCase);
                }

                // Preselects the filter entry that matches the visible library tab. The cases are
                // tab indices, which shift without multi-layer support. At indices 3 and 4 in that
                // mode, the filter index is left at the dialog's default.
                switch (this.SL_Tab.SelectedIndex)
                {
                    case 0:
                    case 6:
                        ofd.FilterIndex = 1;
                        break;
                    case 1:
                        ofd.FilterIndex = 2;
                        break;
                    case 2:
                    case 5:
                        ofd.FilterIndex = 3;
                        break;
                    case 3:
                        if (this._myProject.Config.MultiLayerSupport)
                        {
                            ofd.FilterIndex = 4;
                        }
                        break;
                    case 4:
                        if (this._myProject.Config.MultiLayerSupport)
                        {
                            ofd.FilterIndex = 5;
                        }
                        break;
                    case 7:
                        ofd.FilterIndex = 6;
                        break;
                }

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    var files = new List<string>();
                    foreach (var file in ofd.FileNames)
                    {
                        if (regex.IsMatch(file))
                        {
                            files.Add(file);
                        }
                    }

                    sflist = RegSourceContents(files);
                }
            }

            return sflist;
        }

        /// <summary>
        /// Webページ登録ダイアログを表示する
        /// </summary>
        /// <returns></returns>
        private SourceFile Show_AddWebPageDialog()
        {
            using (var dialog = new Dialog_AddWebPage())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The new entry's Id is returned. The library is reloaded so the web page list
                    // shows it, and the SourceFile is looked up by that Id.
                    int sourceFileId = _myProject.ContentsFileMgr.CreateWepPageSourceEntry(dialog.URL, dialog.RefreshSpan);
                    Reload_Library();
                    return _myProject.ContentsFileMgr.GetSourceFile(sourceFileId);
                }
            }

            return null;
        }

        /// <summary>
        /// リストのファイルをソースファイルとして登録する
        /// </summary>
        /// <returns></returns>
        private SourceFile[] RegSourceContents(List<string> fileList)
        {
            // CheckContentsFiles may show dialogs and removes entries from fileList. Only the
            // files it returns are passed to AddSourceFileBulk, whose result becomes the return
            // value.
            var checkedList = CheckContentsFiles(fileList);

            var ret = _myProject.ContentsFileMgr.AddSourceFileBulk(checkedList.ToArray());

            Reload_Library();

            return ret;
        }

        private void SL_Tab_ChangeShowTab(SourceFile[] fileList)
        {
            // A single file selects the tab of its type, while several files select the All tab
            // (index 0); null or empty does nothing.
            if (fileList == null || fileList.Count() == 0) { return; }

            if (fileList.Count() == 1)
            {
                SL_Tab_ChangeShowTab(fileList[0]);
            }
            else
            {
                SL_Tab.SelectedIndex = 0;
            }
        }

        private void SL_Tab_ChangeShowTab(SourceFile sf)
        {
            if(sf == null) { return; }
            // Tab indices depend on whether the Audio and Telop tabs exist. Without multi-layer
            // support, Scroll, Webpage and Powerpoint move from 5, 6 and 7 down to 3, 4 and 5, and
            // audio or telop sources fall back to the All tab.
            switch (sf.Type)
            {
                case ContentsType.Video:
                SL_Tab.SelectedIndex = 1;
                break;
                case ContentsType.Picture:
                SL_Tab.SelectedIndex = 2;
                break;
                case ContentsType.Audio:
                if (_myProject.Config.MultiLayerSupport)
                {
                    SL_Tab.SelectedIndex = 3;
                }
                else
                {
                    SL_Tab.SelectedIndex = 0;
                }
                break;
                case ContentsType.Telop:
                if (_myProject.Config.MultiLayerSupport)
                {
                    SL_Tab.SelectedIndex = 4;
                }
                else
                {
                    SL_Tab.SelectedIndex = 0;
                }
                break;
                case ContentsType.ScrollPicture:
                if (_myProject.Config.MultiLayerSupport)
                {
                    SL_Tab.SelectedIndex = 5;
                }
                else
                {
                    SL_Tab.SelectedIndex = 3;
                }
                break;
                case ContentsType.WebPage:
                if (_myProject.Config.MultiLayerSupport)
                {
                    SL_Tab.SelectedIndex = 6;
                }
                else
                {
                    SL_Tab.SelectedIndex = 4;
                }
                break;
                case ContentsType.PowerPoint:
                if (_myProject.Config.MultiLayerSupport)
                {
                    SL_Tab.SelectedIndex = 7;
                }
                else
                {
                    SL_Tab.SelectedIndex = 5;
                }
                break;
            }
        }

        /// <summary>
        /// テキスト滑走用の画像ファイルのリストをソースファイルとして登録する
        /// </summary>
        /// <param name="fileList"></param>
        private SourceFile[] RegScrollPicture(List<string> fileList, int speed, Color color)
        {
            var ret = new List<SourceFile>();

            List<string> list = CheckContentsFiles(fileList);
            foreach (string filename in list)
            {
                // Each file gets its own entry with the same speed, colour and right-to-left
                // direction. The returned Ids are looked up to give SourceFile objects.
                int newId = _myProject.ContentsFileMgr.CreateScrollPictureSourceEntry(filename, speed, color, ScrollDirection.RightToLeft);
                ret.Add(_myProject.ContentsFileMgr.GetSourceFile(newId));
            }

            Reload_Library();
            return ret.ToArray();
        }

        /// <summary>
        /// 送られたファイルが登録可能かチェックし、登録可能なファイルのリストを返す
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private List<string> CheckContentsFiles(List<string> fileList)
        {
            var RejectedFiles = new List<RegistFailInfo>();
            var PreRegistedFiles = new List<string>();

            Regex telopFileRegex = new Regex(Properties.Settings.Default.RegexTelopFile, RegexOptions.IgnoreCase);
            Regex powerPointFileRegex = new Regex(Properties.Settings.Default.RegexPowerPointFile, RegexOptions.IgnoreCase);

            /* POWERPOINTファイル・テロップチェック処理 */
            for (int i = fileList.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets RemoveAt take entries out of the caller's list without
                // skipping any. PowerPoint files pass with no check, while telop files pass only
                // if TelopInfo can load them; failed telops are recorded with code uint.MaxValue.
                // Because of the backward walk, these files land in the result in reverse input
                // order.
                string filename = fileList[i];
                string extension = Path.GetExtension(filename);

                if (powerPointFileRegex.IsMatch(extension))
                {
                    PreRegistedFiles.Add(filename);
                    fileList.RemoveAt(i);
                }
                else if (telopFileRegex.IsMatch(extension))
                {
                    if (TelopInfo.LoadFromFile(filename) == null)
                    {
                        RejectedFiles.Add(new RegistFailInfo(filename, uint.MaxValue));
                    }
                    else
                    {
                        PreRegistedFiles.Add(filename);
                    }

                    fileList.RemoveAt(i);
                }
            }


            // Only files that are neither PowerPoint nor telop go to Dialog_Regist. When none
            // remain, no dialog is shown.
            if (fileList.Count == 0)
            {
                return PreRegistedFiles;
            }

            using (Dialog_Regist dialog = new Dialog_Regist(fileList, this.Size, this.PointToScreen(this.Location), _myProject.Config.MultiLayerSupport))
            {
                dialog.ShowDialog();
                // Files rejected by the dialog and failed telop files are listed together in one
                // failure dialog. The dialog's SafeFiles are appended after the PowerPoint and
                // telop files.
                List<RegistFailInfo> rejs = dialog.UselessFiles;

                if (RejectedFiles.Count > 0)
                {
                    rejs.AddRange(RejectedFiles);
                }

                if (rejs.Count > 0)
                {
                    using (Dialog_RegistCheckFail failedlist = new Dialog_RegistCheckFail(_myProject, rejs))
                    {
                        failedlist.ShowDialog();
                    }
                }

                PreRegistedFiles.AddRange(dialog.SafeFiles);
            }
            return PreRegistedFiles;
        }

        /// <summary>
        /// ソースファイルのリストで選択したファイルを削除する
        /// </summary>
        private void Delete_SourceContents()
        {
            var sfFailList = new List<SourceFile>();

            /*リスト取得*/
            ListView lv = GetSourceContents_ListView();
            if (lv == null)
            {
                return;
            }

            SourceFile[] selList = GetSelectedFiles(lv);
            if (selList == null || selList.Length <= 0)
            {
                return;
            }

            /*現在開いているプログラムで使用されているかチェック*/
            if (!CheckRegistCurrent(selList))
            {
                // Deletion is refused for the whole selection if any selected file appears in any
                // playlist of the open program. Files used only elsewhere go to RemoveSourceFile,
                // and any file it refuses is listed in DeleteFailureDialog.
                MessageBox.Show(
                    Properties.Resources.ProgramCtrl_FailDelete_Current, 
                    Properties.Resources.MsgBox_Title_Error, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);

                return;
            }


            foreach (SourceFile file in selList)
            {
                bool result = _myProject.ContentsFileMgr.RemoveSourceFile(file.Id);
                if (!result)
                {
                    // The Contains check keeps a file from being listed twice.
                    if (!sfFailList.Contains(file))
                    {
                        sfFailList.Add(file);
                    }
                }
            }

            if (sfFailList.Count > 0)
            {
                var FailDialog = new DeleteFailureDialog(_myProject);
                FailDialog.SetDialogLayout(sfFailList);
                FailDialog.ShowDialog();
                FailDialog.Dispose();
            }

            Reload_Library();

            // After the reload, the buttons go off if the list has lost its selection.
            if(lv.SelectedIndices.Count <= 0){LibraryBtn_Disable();}
        }

        /// <summary>
        /// リスト上で選択しているファイルをSourceContentsのリストで返す
        /// </summary>
        /// <returns></returns>
        private SourceFile[] GetSelectedFiles(ListView listView)
        {
            ListView lv =listView;
            var list = new List<SourceFile>();

            for (int i = 0; i < lv.SelectedIndices.Count; i++)
            {
                int DispIndex = lv.SelectedIndices[i];

                // The Tag is the source Id set by the Reload_ methods. Ids no longer found are
                // skipped, so the array can be shorter than the selection or empty.
                int SfId = (int)lv.Items[DispIndex].Tag;
                SourceFile sf = _myProject.ContentsFileMgr.GetSourceFile(SfId);

                if (sf != null)
                {
                    list.Add(sf);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 表示されているソースコンテンツのリストビューを取得する
        /// </summary>
        /// <returns></returns>
        private ListView GetSourceContents_ListView()
        {   
            ListView lv = null;
            int Index = SL_Tab.SelectedIndex;
            // Matches on the tab Name prefix rather than the index, because the Audio and Telop
            // tabs may be removed. Any other name gives null.
            string TabName = SL_Tab.TabPages[Index].Name;

            if (TabName.StartsWith("All"))
            {
                lv = All_Listview;
            }
            else if (TabName.StartsWith("Video"))
            {
                lv = Video_Listview;
            }
            else if (TabName.StartsWith("Picture"))
            {
                lv = Picture_Listview;
            }
            else if (TabName.StartsWith("Audio"))
            {
                lv = Audio_Listview;
            }
            else if (TabName.StartsWith("Telop"))
            {
                lv = TextScroll_Listview;
            }
            else if (TabName.StartsWith("Scroll"))
            {
                lv = PictureScroll_Listview;
            }
            else if (TabName.StartsWith("Webpage"))
            {
                lv = Webpage_Listview;
            }
            else if (TabName.StartsWith("Powerpoint"))
            {
                lv = Powerpoint_Listview;
            }

            return lv;
        }

        /// <summary>
        /// ライブラリのタブ切り替え時に選択を解除する
        /// </summary>
        private void SL_Tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears every library list, so the library buttons follow only the selection on the
            // visible tab.
            All_Listview.SelectedIndices.Clear();
            Video_Listview.SelectedIndices.Clear();
            Picture_Listview.SelectedIndices.Clear();
            Audio_Listview.SelectedIndices.Clear();
            TextScroll_Listview.SelectedIndices.Clear();
            PictureScroll_Listview.SelectedIndices.Clear();
            Webpage_Listview.SelectedIndices.Clear();
            Powerpoint_Listview.SelectedIndices.Clear();
        }

        /// <summary>
        /// コンテンツをプレイリストに追加する
        /// </summary>
        /// <param name="SfId"></param>
        /// <returns></returns>
        private bool PLContents_Add(SourceFile sf, int layerNum)
        {
            // The guards are: a program is open, the layer is valid, the playlist is below
            // PlaylistContentsMaxNum, and the layer supports the file's type. Still images get
            // PictureDefaultPlayTime as their play time; other types are added without a time.
            // Each successful add reloads every playlist view and marks the program as edited.
            if (_currentProgram == null || layerNum < 0)
            {
                return false;
            }

            if (CheckContentsNumber(_currentProgram.Playlists[layerNum]) == false)
            {
                return false;
            }

            if (CheckRegisterFile(sf, layerNum) == false)
            {
                return false;
            }

            if (ContentsTypeChecker.IsStillImage(sf.Type))
            {
                _currentProgram.Playlists[layerNum].Add(sf.Id, _myProject.Config.PictureDefaultPlayTime);
            }
            else
            {
                _currentProgram.Playlists[layerNum].Add(sf.Id);
            }

            Load_PlayListContents();
            ProgramEditing();
            return true;
        }

        /// <summary>
        /// リスト内のコンテンツをプレイリストに追加する
        /// </summary>
        /// <param name="list"></param>
        private void PLContents_AddList(SourceFile[] list, int layerNum)
        {
            if (_currentProgram == null)
            {
                return;
            }
            if (layerNum < 0)
            {
                return;
            }

            // The limit is checked first and again before each file, so adding stops once the
            // playlist is full. With a limit of 100, 98 items and five files, two are added; the
            // next check shows the limit message and returns.
            if (CheckContentsNumber(_currentProgram.Playlists[layerNum]) == false)
            {
                return;
            }

            // Files the layer doesn't support are reported in one dialog before anything is added.
            // If none are left, the method returns.
            SourceFile[] inspLayerList = CheckRegisterFiles(list, layerNum);
            if (inspLayerList.Count() <= 0)
            {
                return;
            }

            foreach (SourceFile sf in inspLayerList)
            {
                if (CheckContentsNumber(_currentProgram.Playlists[layerNum]) == false)
                {
                    return;
                }

                PLContents_Add(sf, layerNum);
            }

            Load_PlayListContents();
            ProgramEditing();
        }

        private void PLContents_AddDirect(List<string> fileNames, int LayerNum)
        {
            // Nothing happens for an empty list or when registration yields no files, for instance
            // after the register dialog rejects all of them.
            if (fileNames.Count <= 0) { return; }

            SourceFile[] sflist = RegSourceContents(fileNames);
            if (sflist.Count() <= 0) { return; }

            PLContents_AddList(sflist, LayerNum);
        }


        /// <summary>
        /// Playlistから選択されたコンテンツリストを削除する
        /// </summary>
        private void PLContents_Delete()
        {
            if (_currentProgram == null)
            {
                return;
            }

            ListView lv = GetPlayList_ListView();
            if (lv == null)
            {
                return;
            }
            if (lv.SelectedIndices.Count <= 0)
            {
                return;
            }

            int LayerNum = GetPlayList_Index();

            if (LayerNum < 0)
            {
                return;
            }

            Playlist pl = _currentProgram.Playlists[LayerNum];

            // Removes items starting from the end of the selection so earlier indices stay valid.
            // With rows 1 and 3 selected, item 3 goes first, then item 1.
            for (int i = lv.SelectedIndices.Count; i > 0; i--)
            {
                int Index = lv.SelectedIndices[i - 1];
                pl.Remove(Index);
            }
            
            _programList.ItemEditing = true;
            Load_PlayListContents();
            ProgramEditing();
        }

        /// <summary>
        /// プレイリスト上で選択したコンテンツを一つ上に移動する
        /// </summary>
        private void PLContents_SortUp()
        {
            var moved = new List<int>();

            /*リストビュー情報取得*/
            ListView lv = GetPlayList_ListView();
            if (lv == null)
            {
                return;
            }
            int SelCount = lv.SelectedIndices.Count;
            if (SelCount <= 0)
            {
                return;
            }


            int LayerNum = GetPlayList_Index();

            Playlist pl = _currentProgram.Playlists[LayerNum];

            // Each selected item swaps with the one above, starting from the first selected row.
            // Rows 2 and 3 move to 1 and 2. When the row reached is 0, the loop stops and nothing
            // further moves.
            for (int i = 0; i < SelCount; i++)
            {
                int Index = lv.SelectedIndices[i];
                if (Index == 0){ break;}

                ContentsMap cm = pl.Items[Index];
                pl.Remove(Index);
                pl.Insert(Index - 1, cm);

                moved.Add(Index);
            }

            if (moved.Count <= 0) { return; }

            // The moved items are reselected at their new positions before the reload, so they
            // stay selected afterwards.
            lv.SelectedIndices.Clear();
            foreach(int i in moved)
            {
                lv.Items[i -1].Selected = true;
            }


            _programList.ItemEditing = true;
            Load_PlayListContents();
            lv.Refresh();
            ProgramEditing();
        }

        /// <summary>
        /// プレイリスト上で選択したコンテンツを一つ下に移動する
        /// </summary>
        private void PLContents_SortDown()
        {
            var moved = new List<int>();

            /*リストビュー情報取得*/
            ListView lv = GetPlayList_ListView();
            if (lv == null)
            {
                return;
            }
            int SelCount = lv.SelectedIndices.Count;
            if (SelCount <= 0)
            {
                return;
            }

            int LayerNum = GetPlayList_Index();

            Playlist pl = _currentProgram.Playlists[LayerNum];

            // Works from the last selected row upward. In a seven-item list, rows 4 and 5 move to
            // 5 and 6. When the row reached is already last, the loop stops.
            for (int i = SelCount - 1; i >= 0; i--)
            {
                int Index = lv.SelectedIndices[i];
                if (Index >= (pl.Items.Count - 1)) { break; }

                ContentsMap cm = pl.Items[Index];
                pl.Remove(Index);
                pl.Insert(Index + 1, cm);

                moved.Add(Index);
            }

            if (moved.Count <= 0) { return; }

            lv.SelectedIndices.Clear();
            foreach (int i in moved)
            {
                lv.Items[i + 1].Selected = true;
            }

            _programList.ItemEditing = true;
            Load_PlayListContents();
            lv.Refresh();
            ProgramEditing();
        }

        /// <summary>
        /// プレイリスト上で選択したコンテンツのプロパティを編集する
        /// </summary>
        private void PLContents_PropertyChange()
        {
            ListView lv = GetPlayList_ListView();
            if (lv == null)
            {
                return;
            }
            if (lv.SelectedIndices.Count <= 0)
            {
                return;
            }

            int Index = lv.SelectedIndices[0];
            int LayerNum = GetPlayList_Index();

            ContentsMap ContentsData = _currentProgram.Playlists[LayerNum].Items[Index];

            var file = _myProject.ContentsFileMgr.GetContentsFile(ContentsData.ContentsId);
            // The property dialog is refused when the item's contents file reports that its source
            // is lost.
            if (file != null && file.State == EncodeState.SourceFileLost)
            {
                MessageBox.Show(
                    Properties.Resources.ProgramCtrl_ErrMsg_CanNotOpenProperty, 
                    Properties.Resources.MsgBox_Title_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var Result = new Dialog_FileProperty(_myProject, ContentsData);

            // OK marks the program as edited. Both the playlists and the library are reloaded
            // either way, since the dialog may have changed the item or its file.
            if (Result.ShowDialog() == DialogResult.OK)
            {
                _programList.ItemEditing = true;
                ProgramEditing();
            }

            Result.Dispose();

            Load_PlayListContents();
            Reload_Library();
            lv.Refresh();

        }

        /// <summary>
        /// プレイリスト上で選択したコンテンツのプレビューを表示する
        /// </summary>
        private void PLContents_ShowFilePreview()
        {
            /*リストビュー取得*/
            ListView lv = GetPlayList_ListView();
            if (lv == null)
            {
                return;
            }
            if (lv.SelectedIndices.Count <= 0)
            {
                return;
            }

            int Index = lv.SelectedIndices[0];
            int LayerNum = GetPlayList_Index();

            ContentsMap ContentsData = _currentProgram.Playlists[LayerNum].Items[Index];

            var file = _myProject.ContentsFileMgr.GetContentsFile(ContentsData.ContentsId);
            // Preview is refused when the contents file's source is lost. Otherwise the encoded
            // file and its source are passed to the preview dialog.
            if (file != null && file.State == media_transporter2.DataStructure.EncodeState.SourceFileLost)
            {
                MessageBox.Show(
                    Properties.Resources.ProgramCtrl_ErrMsg_CanNotOpenPreview, 
                    Properties.Resources.MsgBox_Title_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var sf = _myProject.ContentsFileMgr.GetSourceFile(ContentsData.SourceFileId);
            using (var form = new Dialog_FilePreview(_myProject.ProjectDirectory, file, sf))
            {
                form.ShowDialog();
            }
        }

        private void PLContents_ChangeReconvertState()
        {
            if (_currentProgram == null) { return; }
            ListView lv = GetPlayList_ListView();
            if (lv == null) { return; }
            if (lv.SelectedIndices.Count <= 0) { return; }

            int layerNum = GetPlayList_Index();

            if (layerNum < 0) { return; }

            Playlist pl = _currentProgram.Playlists[layerNum];

            for (int i = 0; i < lv.SelectedIndices.Count; i++)
            {
                int index = lv.SelectedIndices[i];
                ContentsMap cmap = pl.Items[index];

                ContentsFile cfile = _myProject.ContentsFileMgr.GetContentsFile(cmap.ContentsId);

                // Each selected item's contents file is reset to EncodeState.None unless it is
                // already None or currently Encoding. The program is then marked as edited and the
                // state column reloaded.
                if (cfile != null && cfile.State != EncodeState.None && cfile.State != EncodeState.Encoding)
                {
                    cfile.SetEncodeState(EncodeState.None, 0);
                }
            }

            Load_PlayListContents();
            ProgramEditing();
        }

        /// <summary>
        /// 表示されているプレイリストのリストビューを取得する
        /// </summary>
        /// <returns></returns>
        private ListView GetPlayList_ListView()
        {
            ListView lv = null;
            int Index = PL_Tab.SelectedIndex;

            // SelectedIndex is -1 when no tab exists, which happens while no program is selected.
            if (Index < 0)
            {
                return null;
            }
            string TabName = PL_Tab.TabPages[Index].Name;

            if (TabName.StartsWith("Layer1"))
            {
                lv = _Layer1_ListView;
            }
            else if (TabName.StartsWith("Layer2"))
            {
                lv = _Layer2_ListView;
            }
            else if (TabName.StartsWith("Layer3"))
            {
                lv = _Layer3_ListView;
            }
            else if (TabName.StartsWith("Layer4"))
            {
                lv = _Layer4_ListView;
            }
            else if (TabName.StartsWith("Audio"))
            {
                lv =  _AudioLayer_ListView;
            }

            return lv;
        }

        /// <summary>
        /// 選択しているレイヤーを取得する
        /// </summary>
        /// <returns></returns>
        private int GetPlayList_Index()
        {
            // Maps the tab Name prefix to layer index 0 to 4, used for both Layout.Layers and
            // Playlists. Returns -1 when no tab is selected or the name is not recognised.
            int Layer = -1;
            int Index = PL_Tab.SelectedIndex;

            if (Index < 0)
            {
                return Layer;
            }
            string TabName = PL_Tab.TabPages[Index].Name;

            if (TabName.StartsWith("Layer1"))
            {
                Layer = 0;
            }
            else if (TabName.StartsWith("Layer2"))
            {
                Layer = 1;
            }
            else if (TabName.StartsWith("Layer3"))
            {
                Layer = 2;
            }
            else if (TabName.StartsWith("Layer4"))
            {
                Layer = 3;
            }
            else if (TabName.StartsWith("Audio"))
            {
                Layer = 4;
            }

            return Layer;
        }

        /// <summary>
        /// 登録可能なファイルかチェック
        /// </summary>
        private bool CheckRegisterFile(SourceFile file, int layerNumber)
        {
            // Video layers accept video, scroll picture and PowerPoint; picture layers accept
            // pictures and web pages. Audio and telop layers accept only their own type. A layer
            // with several flags accepts the union.
            ContentsLayerTypeFlags layer = _currentProgram.Layout.Layers[layerNumber].SupportedContentsTypes;
            /*ソースファイルとレイヤーが対応しているかチェック*/
            if ((layer & ContentsLayerTypeFlags.Video) != 0 && file.Type == ContentsType.Video)
            {
                return true;
            }
            if ((layer & ContentsLayerTypeFlags.Video) != 0 &&
                 (file.Type == ContentsType.ScrollPicture || file.Type == ContentsType.PowerPoint))
            {
                return true;
            }
            if ((layer & ContentsLayerTypeFlags.Picture) != 0 &&
                 (file.Type == ContentsType.Picture || file.Type == ContentsType.WebPage))
            {
                return true;
            }
            if ((layer & ContentsLayerTypeFlags.Audio) != 0 && file.Type == ContentsType.Audio)
            {
                return true;
            }
            if ((layer & ContentsLayerTypeFlags.Telop) != 0 && file.Type == ContentsType.Telop)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ファイルリストが対応しているかどうかチェック
        /// </summary>
        private SourceFile[] CheckRegisterFiles(SourceFile[] list, int layerNumber)
        {
            List<SourceFile> validFile = new List<SourceFile>();
            List<string> invalidFile = new List<string>();
            ContentsLayerTypeFlags layer = _currentProgram.Layout.Layers[layerNumber].SupportedContentsTypes;

            /*ソースファイルとレイヤーが対応しているかチェック*/
            foreach (SourceFile sf in list)
            {
                // Invalid files are collected by name for the failure dialog, which also receives
                // the program and layer.
                if(CheckRegisterFile(sf, layerNumber))
                {
                    validFile.Add(sf);
                }
                else
                {
                    invalidFile.Add(sf.Name);
                }
            }

            /*レイヤー非対応ファイルがある場合にチェック画面を表示*/
            if (invalidFile.Count > 0)
            {
                Dialog_RegistCheckFail_PL failDialog = new Dialog_RegistCheckFail_PL(_currentProgram, layerNumber, invalidFile);
                failDialog.ShowDialog();
                failDialog.Dispose();
            }

            return validFile.ToArray();
        }
        /// <summary>
        /// 登録状態が開いているプログラムで現在登録中かどうか
        /// </summary>
        private bool CheckRegistCurrent(SourceFile[] fileList)
        {
            // With no program open nothing is in use, so the files may be deleted. Returns false
            // on the first playlist item that references any of the files.
            if (_currentProgram == null) { return true; }

            /*表示中のプログラム内にコンテンツがあるか調査*/
            foreach (SourceFile sf in fileList)
            {
                foreach (Playlist pl in _currentProgram.Playlists)
                {
                    foreach (ContentsMap map in pl.Items)
                    {
                        if (map.SourceFileId == sf.Id)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public static string GetEncodeStateString(Project project, int id)
        {
            var state = EncodeState.None;
            var cont = project.ContentsFileMgr.GetContentsFile(id);
            // A missing contents file gives the Converter_StateNone text. Otherwise the text comes
            // from the file's state and encode result.
            if (cont != null)
            {
                state = cont.State;
            }
            else { return Properties.Resources.Converter_StateNone; }

            return Dialog_RegistCheckFail.GetErrorMessage(state, cont.EncodeResult);
        }

        private int GetImageIndexNumber(SourceFile sf)
        {
            return GetImageIndexNumber(sf, null, false);
        }

        private int GetImageIndexNumber(SourceFile sf, ContentsFile cf, bool ignoreLostFlag)
        {
            // The result indexes IconList: 0 for video and scroll picture, 1 picture, 2 audio, 3
            // telop, 4 web page, 5 PowerPoint, and 6, the image keyed StatusAnnotations_Critical,
            // for missing or lost sources. With ignoreLostFlag set, a lost source keeps its type
            // icon only if its contents file is Encoded.
            if(sf == null) { return 6; }
            if (ignoreLostFlag == false && sf.LostFlag == true) {return 6; }
            if (ignoreLostFlag == true && sf.LostFlag == true)
            {
                if (cf == null) { return 6; }
                if (cf != null && cf.State != EncodeState.Encoded) { return 6; }
            }

            switch (sf.Type)
            {
                case ContentsType.Video:
                case ContentsType.ScrollPicture:
                    return 0;
                case ContentsType.Picture:
                    return 1;
                case ContentsType.Audio:
                    return 2;
                case ContentsType.Telop:
                    return 3;
                case ContentsType.WebPage:
                    return 4;
                case ContentsType.PowerPoint:
                    return 5;
                default:
                    return 6;
            }
        }

        /// <summary>
        /// プログラム数チェック
        /// </summary>
        private bool CheckProgramNumber()
        {
            // Stops at ProgramMaxNum; the message includes the limit.
            if (_myProject.ProgramMgr.Count() >= Properties.Settings.Default.ProgramMaxNum)
            {
                MessageBox.Show(
                    string.Format(Properties.Resources.ProgramCtrl_ProgramNumMax, Properties.Settings.Default.ProgramMaxNum), 
                    Properties.Resources.MsgBox_Title_Confirm,
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// プレイリスト数チェック
        /// </summary>
        private bool CheckContentsNumber(Playlist playList)
        {
            // A playlist already holding PlaylistContentsMaxNum items refuses further adds, with a
            // message that includes the limit.
            if (playList.Items.Count >= Properties.Settings.Default.PlaylistContentsMaxNum)
            {
                MessageBox.Show(
                    string.Format(Properties.Resources.ProgramCtrl_ContentsNumMax, Properties.Settings.Default.PlaylistContentsMaxNum), 
                    Properties.Resources.MsgBox_Title_Confirm,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// プログラム編集後の処理
        /// </summary>
        private void ProgramEditing()
        {
            // Editing turns the program list's optional button off and the Save button on until
            // the next save or discard.
            _programList.OptionButtonEnable = false;
            _programList.ItemEditing = true;
            SaveBtn.Enabled = true;
        }

        /// <summary>
        /// プログラム保存後の処理
        /// </summary>
        private void ProgramSavedAfter()
        {
            _programList.ItemEditing = false;
            SaveBtn.Enabled = false;
            // SetOpButtonStatus decides whether the optional button comes back on.
            SetOpButtonStatus();
        }

        /// <summary>
        /// プログラム制作に必要な素材がそろっているかどうか
        /// </summary>
        private void SetOpButtonStatus()
        {
            bool enable = true;
            if (_currentProgram == null)
            {
                enable = false;
            } 
            else
            {
                // The optional button is enabled only when every enabled layer other than an
                // audio-only one has at least one playlist item. With an enabled video layer 1 and
                // an enabled audio layer, an empty audio playlist is allowed but an empty layer 1
                // is not.
                for (int i = 0; i < _currentProgram.Layout.Layers.Count(); i++)
                {
                    ContentsLayer layer = _currentProgram.Layout.Layers[i];

                    if (layer.SupportedContentsTypes != ContentsLayerTypeFlags.Audio && layer.Enabled == true)
                    {
                        if (_currentProgram.Playlists[i].Items.Count <= 0)
                        {
                            enable = false;
                            break;
                        }
                    }
                }
            }

            _programList.OptionButtonEnable = enable;
        }

        /// <summary>
        /// プログラム保存処理
        /// </summary>
        /// <returns></returns>
        public bool SaveProgram()
        {
            // If the program manager's save fails or the project reports IsSaveFailed, false is
            // returned and the edited state is kept. Otherwise the program is loaded again.
            if (false == _myProject.ProgramMgr.Save(_currentProgram, _myProject.ContentsFileMgr)) {
                return false;
            }

            if (_myProject.IsSaveFailed)
            {
                return false;
            }

            _currentProgram = _myProject.ProgramMgr.Load(_currentProgram.Id);

            ContentsProgram p = _myProject.ProgramMgr.Load(_currentProgram.Id);
            // With BackgroundEncode on, every file the contents manager reports as needing
            // encoding is queued at low priority.
            if (_myProject.Config.BackgroundEncode && p != null)
            {
                _myProject.ConvertCFMgr.Add(_myProject.ContentsFileMgr.GetEncodeRequiredFiles(), 
                                             Properties.Settings.Default.Convert_PriorityLow);
            }

            ProgramSavedAfter();
            Load_PlayListContents();
            Reload_Library();
            return true;
        }

        /// <summary>
        /// プログラム保存確認
        /// </summary>
        private bool CheckProgramEditing()
        {
            // Only asks when edits are pending. Cancel returns false, Yes saves and returns false
            // if that fails, and No reloads the stored program, discarding the edits. Every other
            // path returns true.
            if (_programList.ItemEditing)
            {
                using (var dialog = new Dialog_SaveConfirm(Properties.Resources.ProgramCtrl_SaveConfirmMsg))
                {
                    var ret = dialog.ShowDialog();
                    if (ret == DialogResult.Cancel) { return false; }
                    else if (ret == DialogResult.Yes)
                    {
                        if (false == SaveProgram()) {
                            return false;
                        }
                    }
                    else if (ret == DialogResult.No)
                    {//現在のデータを再ロードする
                        _currentProgram = _myProject.ProgramMgr.Load(_currentProgram.Id);
                        UpdateProgramPanel();
                        ProgramSavedAfter();
                    }
                }
            }
            return true;
        }

        public override void AfterEnterPanel()
        {
            base.AfterEnterPanel();
            // The status text and playlists are refreshed each time the panel is entered.
            SetStatusMessage(CreateMessage());
            Load_PlayListContents();
        }

        public override bool BeforeLeavePanel()
        {
            // Leaving the panel is blocked while pending edits are neither saved nor discarded.
            if (CheckProgramEditing() == false) { return false; }
            SetStatusMessage("");
            return true;
        }

        private void UpdateProgramPanel()
        {
            Load_PlayListContents();
            // Reloads the playlists and turns on the Add buttons, plus the telop exception for any
            // single selection.
            PLButtons_SetEX();
        }

        private string CreateMessage()
        {
            var builder = new StringBuilder();
            if (_currentProgram != null)
            {
                // Builds the layout resolution and direction first. The selected layer's details
                // follow in brackets, and only the first part is returned when no layer tab is
                // selected.
                builder.Append(Properties.Resources.ProgramCtrl_Resolution);
                builder.Append(string.Format(Properties.Resources.Resolution, _currentProgram.Layout.Width, _currentProgram.Layout.Height));
                builder.Append(" ");
                builder.Append(GetDirectionString(_currentProgram.Layout.Direction));
                builder.Append("  ");

                int layerNum = GetPlayList_Index();
                if (layerNum < 0) { return builder.ToString(); }

                ContentsLayer layerData = _currentProgram.Layout.Layers[layerNum];

                builder.Append("[");
                // Equality is exact: a layer that accepts audio together with other types shows
                // its width and height, not the audio texts.
                if (layerData.SupportedContentsTypes == ContentsLayerTypeFlags.Audio)
                {
                    builder.Append(Properties.Resources.AudioResolution);
                    builder.Append(" ");
                    builder.Append(Properties.Resources.AudioAspekt);
                    builder.Append(" ");
                }
                else
                {
                    builder.Append(string.Format(Properties.Resources.Resolution, layerData.Width, layerData.Height));
                    builder.Append(" ");
                    builder.Append(GetResizeString(layerData.ResizeMode));
                    builder.Append(" ");
                }
                builder.Append(GetFileString(layerData.SupportedContentsTypes));
                builder.Append("]");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Unknown directions add an empty string.
        /// </summary>
        private string GetDirectionString(Direction direction)
        {
            switch (direction)
            {
                case Direction.Normal:
                    return Properties.Resources.ProgramCtrl_DirectionNormal;
                case Direction.Right:
                    return Properties.Resources.ProgramCtrl_DirectionRight;
                case Direction.Left:
                    return Properties.Resources.ProgramCtrl_DirectionLeft;
                default:
                    return "";
            }
        }
        
        private string GetResizeString(ResizeMode mode)
        {
            // Any mode other than the two known ones is shown as "Unknown".
            if (mode == ResizeMode.FitToScreen)
            {
                return Properties.Resources.FitScreen;
            }
            else if (mode == ResizeMode.KeepAspect)
            {
                return Properties.Resources.KeepAspect;
            }
            return "Unknown";
        }

        /// <summary>
        /// Joins the type names for each set flag and drops the last slash. Picture plus Telop
        /// gives the picture, web page and text scroll names separated by "/". No flags give an
        /// empty string.
        /// </summary>
        private string GetFileString(ContentsLayerTypeFlags type)
        {
            var builder = new StringBuilder();
            if ((type & ContentsLayerTypeFlags.Video) != 0)
            {
                builder.Append(Properties.Resources.Video);
                builder.Append("/");
                builder.Append(Properties.Resources.PictureScroll);
                builder.Append("/");
                builder.Append(Properties.Resources.PowerPoint);
                builder.Append("/");
            }
            if ((type & ContentsLayerTypeFlags.Picture) != 0)
            {
                builder.Append(Properties.Resources.Picture);
                builder.Append("/");
                builder.Append(Properties.Resources.WebPage);
                builder.Append("/");
            }
            if ((type & ContentsLayerTypeFlags.Telop) != 0)
            {
                builder.Append(Properties.Resources.TextScroll);
                builder.Append("/");
            }
            if ((type & ContentsLayerTypeFlags.Audio) != 0)
            {
                builder.Append(Properties.Resources.Audio);
                builder.Append("/");
            }
            if (builder.Length <= 0) { return ""; }

            return builder.ToString().Remove(builder.Length - 1, 1);
        }

        private void ProgramUpdate()
        {
            // Notifies subscribers after a program is created or removed; nothing happens when no
            // one subscribes.
            if (ProgramNumUpdate != null)
            {
                ProgramNumUpdate(this, new EventArgs());
            }
        }
    }
}
