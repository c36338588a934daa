/*
 * Lets the user pick a screen layout for a new program from thumbnails, filtered by a resolution
 * combo and a direction combo, and set a resize mode for each of the four quadrant layers plus an
 * audio option. A change in either combo runs SelectedChanged, which rebuilds the thumbnail list.
 * The list's selection sets _currentLayout and refreshes the quadrant combos and color swatches.
 * The quadrant combos write resize modes straight into the layer objects of the shared
 * _layoutDataList. On OK the chosen layout is deep-copied and adjusted for direction and audio,
 * then exposed through SelectLayer.
 */
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary> ***************************************************************************
/// システム名  ：メディア転送システム
/// ファイル名  ：プレゼン作成ウィンドウクラス
/// バージョン  ：1.0.0
/// 概要　　　　：マルチレイヤの新規プレゼン作成時に、
///               レイアウトを指定するウィンドウを提供する。
/// 作成日　　　：2011/03/25
/// </summary> ***************************************************************************
namespace media_transporter2.GUI
{
    public partial class Dialog_CreateProgram : Form
    {
        /// <summary>
        /// true:マルチレイヤー, false:マルチ画面
        /// </summary>
        private bool _multiLayer;
        /// <summary>
        /// ListViewで選択中のレイアウト
        /// </summary>
        private ScreenLayout _currentLayout;
        /// <summary>
        /// レイアウトデータのリスト
        /// </summary>
        private List<LayerLayoutData> _layoutDataList;
        /// <summary>
        /// OKで確定したレイアウト情報
        /// </summary>
        private media_transporter2.GUI.LayerLayoutInfo _layoutInfo;
        /// <summary>
        /// ImageListViewで、選択されているレイアウトのインデックス保存
        /// </summary>
        private int _selectedIndex;

        /// <summary>
        /// ************************************************************
        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///
        /// <param name="list">DSレイアウト(1つのみ)のリスト</param>
        /// <param name="multi">true:マルチレイヤー, false:マルチ画面</param>
        /// ************************************************************
        public Dialog_CreateProgram(List<LayerLayoutData> list, bool multi)
        {
            _multiLayer = multi;
            // The caller's list is kept by reference, not copied, so Crear_ResizeMode and the
            // quadrant combo handlers change the caller's layer objects.
            _layoutDataList = list;
            _selectedIndex = 0;

            // Controls exist only after this call, so every step that fills or selects a combo
            // must come after it.
            InitializeComponent();

            this.BackColor = Settings.Default.MainControlColor;

            // The direction combo is filled before SetResolutionCombo, because that method also
            // sets DirectionCombo.SelectedIndex, and the list rebuild reads DirectionCombo.
            SetDirectionCombo();
            SetResolutionCombo(_layoutDataList);
            SetLayout();
        }

        /// <summary> *****************************************************
        /// <summary>
        /// Dialog_CreateProgramのLoadイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// </summary> *****************************************************
        private void Dialog_CreateProgram_Load(object sender, EventArgs e)
        {
            // Runs after the constructor has already built and selected the thumbnail list, so
            // every stored layer is reset to KeepAspect before the user can edit anything.
            Crear_ResizeMode();
        }

        /// <summary> *****************************************************
        /// <summary>
        /// 選択されたレイアウト情報
        /// </summary>
        /// </summary> *****************************************************
        public LayerLayoutInfo SelectLayer
        {
            // Null until OK_Btn_Click runs; a cancelled dialog leaves it null.
            get { return _layoutInfo; }
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 音声を使用するか
        /// </summary>
        /// </summary> *****************************************************
        public bool UsingAudio
        {
            // Read live from the checkbox, so the value is the same one that OK_Btn_Click used to
            // decide whether to strip the Video flag.
            get { return AudioCheck.Checked; }
        }

        /// <summary> *****************************************************
        /// <summary>
        /// AudioCheckのCheckedChangedイベント
        /// </summary>
        ///
        ///
        /// <param name="sender">イベントソース</param>
        /// </summary> *****************************************************
        private void AudioCheck_CheckedChanged(object sender, EventArgs e)
        {
            // The warning label is visible exactly while audio is checked.
            WarnLabel.Visible = AudioCheck.Checked;
        }

        /// <summary> *****************************************************
        /// <summary>
        /// 全レイアウトの各レイヤーの描画方法をキープアスペクトにする
        /// </summary>
        ///
        ///
        /// </summary> *****************************************************
        private void Crear_ResizeMode()
        {
            // Walks every layer of every layout in every resolution entry, not just the one on
            // show, so resize choices from an earlier run start from KeepAspect again.
            foreach (LayerLayoutData data in _layoutDataList)
            {
                foreach (LayerLayoutInfo info in data.layoutInfoList)
                {
                    foreach (ContentsLayer layer in info.layout.Layers)
                    {
                        layer.ResizeMode = ResizeMode.KeepAspect;
                    }
                }
            }
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 画面の向きコンボボックスの設定
        /// </summary>
        ///
        /// </summary> *****************************************************
        private void SetDirectionCombo()
        {
            // The insertion order matters: GetDirection maps index 1 to Right, index 2 to Left and
            // anything else to Normal, and GetLayoutInfoNum treats index 0 as the landscape entry.
            DirectionCombo.Items.Add(Resources.ProgramCtrl_DirectionNormal);
            DirectionCombo.Items.Add(Resources.ProgramCtrl_DirectionRight);
            DirectionCombo.Items.Add(Resources.ProgramCtrl_DirectionLeft);
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 解像度コンボボックスの設定
        /// </summary>
        ///
        /// <param name="dataList"></param>
        /// </summary> *****************************************************
        private void SetResolutionCombo(List<LayerLayoutData> dataList)
        {
            Resolution_CBox.Items.Clear();
            foreach (LayerLayoutData data in dataList)
            {
                // Only entries whose width is at least their height get a combo item, so combo
                // index k stands for a pair of list entries; GetLayoutInfoNum assumes the list
                // alternates landscape and rotated entries, e.g. combo index 1 maps to entries 2
                // and 3.
                if (data.width >= data.height)
                {
                    string text = LayerLayoutDataMgr.Get_ResolutionText(new Size(data.width, data.height));
                    Resolution_CBox.Items.Add(text);
                }
            }

            // Each assignment raises SelectedChanged and rebuilds the list. When the resolution is
            // set, the direction combo still has no selection, so the final state is only correct
            // once the direction combo is also set to 0.
            Resolution_CBox.SelectedIndex = 0;
            DirectionCombo.SelectedIndex = 0;
        }
        /// <summary> *****************************************************
        /// <summary>
        /// レイアウトを指定
        /// </summary>
        ///
        /// </summary> *****************************************************
        private void SetLayout()
        {
            // In the multi-screen mode, audio cannot be turned on. UsingAudio then returns
            // whatever the designer left in the checkbox.
            if (true != _multiLayer)
            {
                AudioCheck.Enabled = false;
            }
        }


        /// <summary>
        /// 選択された解像度、向きのレイアウトの画像群をListViewに表示する。
        /// </summary>
        private void SetLayoutItems()
        {
            // Rebuilds the thumbnails for the current resolution and direction. It is called from
            // both combo handlers.
            LayoutListView.Items.Clear();

            // The image order follows layoutInfoList, so item i, image i and layoutInfoList[i] all
            // describe the same layout. OK_Btn_Click and the hover handler rely on this.
            System.Windows.Forms.ImageList imageList = CreateImageList(this._layoutDataList[GetLayoutInfoNum()]);
            LayoutListView.LargeImageList = imageList;
            
            for (int i = 0; i < imageList.Images.Count; ++i)
            {
                System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem();
                listViewItem.ImageIndex = i;
                LayoutListView.Items.Add(listViewItem);
            }

            // Keeps the same position selected across a resolution or direction change when the
            // new list is long enough. For example, a saved index 5 with only 4 new items falls
            // back to item 0.
            if (LayoutListView.Items.Count > this._selectedIndex)
            {
                LayoutListView.Items[this._selectedIndex].Selected = true;
            }
            else
            {
                LayoutListView.Items[0].Selected = true;
            }

            LayoutListView.Focus();
        }

        /// <summary> *****************************************************
        /// <summary>
        /// 解像度コンボボックスか向きコンボボックスのSelectedChangedイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        /// </summary> *****************************************************
        private void SelectedChanged(object sender, EventArgs e)
        {
            // Shared by Resolution_CBox and DirectionCombo, because a change in either one picks a
            // different entry in _layoutDataList.
            SetLayoutItems();
        }

        /// <summary> *****************************************************
        /// <summary>
        /// OK_Btnのクリックイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// </summary> *****************************************************
        private void OK_Btn_Click(object sender, EventArgs e)
        {
            // DialogResult is set before the copy is made, and Close() runs last, so the caller
            // sees OK together with a filled SelectLayer.
            this.DialogResult = DialogResult.OK;
            // OK_Btn is enabled only while the list has a selection (see
            // LayoutListView_SelectedIndexChanged), so SelectedItems[0] is expected to exist here.
            int index = LayoutListView.Items.IndexOf(LayoutListView.SelectedItems[0]);
            // The copy is the one that gets changed below; the shared entry in _layoutDataList
            // keeps its flags and direction.
            _layoutInfo = _layoutDataList[GetLayoutInfoNum()].layoutInfoList[index].DeepCopy();
            // The last layer in the array is enabled only when audio is checked. Whatever the
            // stored layout says about that layer is overwritten.
            _layoutInfo.layout.Layers[_layoutInfo.layout.Layers.Count() - 1].Enabled = AudioCheck.Checked;
            _layoutInfo.layout.ScreenDirection = GetDirection();

            if (AudioCheck.Checked)
            {
                ContentsLayer[] layer = _layoutInfo.layout.Layers;
                for (int i = 0; i < layer.Count(); ++i)
                {
                    // XOR is used only after the test shows the Video bit is set, so it always
                    // clears the bit. For example, Video|Picture becomes Picture, and a layer
                    // without Video is left unchanged.
                    if ((layer[i].SupportedContentsTypes & ContentsLayerTypeFlags.Video) != 0)
                    {
                        layer[i].SupportedContentsTypes = layer[i].SupportedContentsTypes ^ ContentsLayerTypeFlags.Video;
                    }
                    
                }
            }
            Close();
        }

        /// <summary> *****************************************************
        /// <summary>
        /// レイアウト画像のImageListの作成。
        /// </summary>
        ///
        /// <returns>ImageList</returns>
        /// </summary> *****************************************************
        private ImageList CreateImageList(LayerLayoutData data)
        {
            // One image per layout, all scaled to the same size derived from this entry's
            // resolution.
            System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
            imageList.ImageSize = GetImageListSize(new Size(data.width,data.height));
            foreach (LayerLayoutInfo info in data.layoutInfoList)
            {
                imageList.Images.Add(info.image);
            }

            return imageList;
        }

        /// <summary> *****************************************************
        /// <summary>
        /// 向きコンボボックスの選択から画面の向きを取得
        /// </summary>
        ///
        /// <returns>画面の向き</returns>
        /// </summary> *****************************************************
        private Direction GetDirection()
        {
            // The indexes match the item order added in SetDirectionCombo. The default branch also
            // covers -1, the state before any selection.
            switch (DirectionCombo.SelectedIndex)
            {
                case 1:
                    return Direction.Right;
                case 2:
                    return Direction.Left;
                default:
                    return Direction.Normal;
            }
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 縦横比を保ち、長辺を100にしたサイズを取得
        /// </summary>
        ///
        /// <param name="sourceSize">元のサイズ</param>
        ///
        /// <returns>ImageListの画像サイズ</returns>
        /// </summary> *****************************************************
        private Size GetImageListSize(Size sourceSize)
        {
            Size size = new Size();
            // Scales the longer side to 100 and keeps the aspect ratio, truncating toward zero.
            // For example, 1920x1080 gives a ratio of 100/1920, so the size becomes 100x56 (56.25
            // truncated). A portrait 1080x1920 gives 56x100. Equal sides take the else branch and
            // give 100x100.
            if(sourceSize.Width > sourceSize.Height)
            {
                double ratio = 100.0 / sourceSize.Width;
                size.Width = (int)(sourceSize.Width * ratio);
                size.Height = (int)(sourceSize.Height * ratio);
            }else{
                double ratio = 100.0 / sourceSize.Height;
                size.Width = (int)(sourceSize.Width * ratio);
                size.Height = (int)(sourceSize.Height * ratio);
            }

            return size;
        }

        /// <summary> *****************************************************
        /// <summary>
        /// ListViewの選択列が変更されたイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        /// </summary> *****************************************************
        private void LayoutListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection, there is nothing for OK to copy, so OK is disabled and the
            // quadrant controls are grayed out.
            if (LayoutListView.SelectedItems.Count <= 0)
            {
                OK_Btn.Enabled = false;
                Set_Clear();
                return;
            }

            OK_Btn.Enabled = true;
            int index = LayoutListView.SelectedItems[0].Index;
            // Remembered so that SetLayoutItems can reselect the same position after a resolution
            // or direction change.
            _selectedIndex = index;
            // This is the shared layout object, not a copy, so the combo handlers below write into
            // _layoutDataList. The choices survive a switch to another layout and back, until the
            // next Load.
            _currentLayout = this._layoutDataList[GetLayoutInfoNum()].layoutInfoList[index].layout;
            Set_LayerStatus();
        }

        /// <summary>
        /// 選んだレイアウトのデータリストインデックスを取得
        /// </summary>
        /// <returns>レイアウトデータリストインデックス</returns>
        private int GetLayoutInfoNum()
        {
            // Landscape (direction 0) uses the even entry 2k, and both rotated directions use the
            // odd entry 2k+1. For example, resolution 1 with Left gives 3.
            int index = Resolution_CBox.SelectedIndex;
            if (DirectionCombo.SelectedIndex == 0)
            {
                return index * 2;
            }
            else
            {
                return index * 2 + 1;
            }
        }

        /// <summary> *****************************************************
        /// <summary>
        /// 左上の描画方法が変更されたイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        /// </summary> *****************************************************
        private void LeftUp_CBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combos can fire before any layout has been selected, e.g. while the designer
            // code or Set_Clear runs, so a null layout is ignored.
            if (null == _currentLayout)
            {
                return;
            }
            // Combo index 0 means KeepAspect and 1 means FitToScreen; Set_CBoxStatus uses the same
            // mapping in reverse. Layer 0 is the upper-left quadrant.
            if (0 == LeftUp_CBox.SelectedIndex)
            {
                _currentLayout.Layers[0].ResizeMode = ResizeMode.KeepAspect;
            }
            else
            {
                _currentLayout.Layers[0].ResizeMode = ResizeMode.FitToScreen;
            }
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 右上の描画方法が変更されたイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        /// </summary> *****************************************************
        private void RightUp_CBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule as the upper-left handler, applied to layer 1.
            if (null == _currentLayout)
            {
                return;
            }
            if (0 == RightUp_CBox.SelectedIndex)
            {
                _currentLayout.Layers[1].ResizeMode = ResizeMode.KeepAspect;
            }
            else
            {
                _currentLayout.Layers[1].ResizeMode = ResizeMode.FitToScreen;
            }
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 左下の描画方法が変更されたイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        /// </summary> *****************************************************
        private void LeftDown_CBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule, applied to layer 2, the lower-left quadrant.
            if (null == _currentLayout)
            {
                return;
            }
            if (0 == LeftDown_CBox.SelectedIndex)
            {
                _currentLayout.Layers[2].ResizeMode = ResizeMode.KeepAspect;
            }
            else
            {
                _currentLayout.Layers[2].ResizeMode = ResizeMode.FitToScreen;
            }
        }
        /// <summary> *****************************************************
        /// <summary>
        /// 右下の描画方法が変更されたイベント
        /// </summary>
        ///
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        /// </summary> *****************************************************
        private void RightDown_CBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same rule, applied to layer 3, the lower-right quadrant. Like the other handlers, it
            // expects the layout to have at least four layers.
            if (null == _currentLayout)
            {
                return;
            }
            if (0 == RightDown_CBox.SelectedIndex)
            {
                _currentLayout.Layers[3].ResizeMode = ResizeMode.KeepAspect;
            }
            else
            {
                _currentLayout.Layers[3].ResizeMode = ResizeMode.FitToScreen;
            }
        }


        /// <summary>
        /// レイヤー単位でコンボボックスと、カラーのステータスを更新する。
        /// </summary>
        private void Set_LayerStatus()
        {
            // The combos are set first. Each SelectedIndex assignment there raises its handler,
            // which writes the same mode back to the same layer.
            Set_CBoxStatus();
            Set_Color();
        }
        /// <summary> *****************************************************
        /// <summary>
        /// ListBoxで選択したレイアウトから、
        /// 各レイヤーのカラーを表示する。
        /// </summary>
        ///
        /// </summary> *****************************************************
        private void Set_Color()
        {
            // Each enabled layer shows CreateImage.GetLayoutColor with a 1-based number (layer 0
            // uses 1, up to layer 3 using 4). A disabled layer shows gray.
            if (true == _currentLayout.Layers[0].Enabled)
            {
                LeftUpColor.BackColor = CreateImage.GetLayoutColor(1);
            }
            else
            {
                LeftUpColor.BackColor = Color.Gray;
            }

            if (true == _currentLayout.Layers[1].Enabled)
            {
                RightUpColor.BackColor = CreateImage.GetLayoutColor(2);
            }
            else
            {
                RightUpColor.BackColor = Color.Gray;
            }

            if (true == _currentLayout.Layers[2].Enabled)
            {
                LeftDownColor.BackColor = CreateImage.GetLayoutColor(3);
            }
            else
            {
                LeftDownColor.BackColor = Color.Gray;
            }

            if (true == _currentLayout.Layers[3].Enabled)
            {
                RightDownColor.BackColor = CreateImage.GetLayoutColor(4);
            }
            else
            {
                RightDownColor.BackColor = Color.Gray;
            }
        }

        /// <summary> *****************************************************
        /// <summary>
        /// ListBoxで選択したレイアウトから、
        /// コンボボックスの表示を調整する。
        /// デフォルトは、キープアスペクトとする。
        /// </summary>
        /// </summary> *****************************************************
        private void Set_CBoxStatus()
        {
            // A disabled layer's combo still shows its mode but cannot be changed.
            LeftUp_CBox.Enabled = _currentLayout.Layers[0].Enabled;
            // A mode whose numeric value is 0 is replaced by KeepAspect and stored back into the
            // shared layer, so the combo never has to show an unmapped value.
            if (0 == (int)_currentLayout.Layers[0].ResizeMode)
            {
                _currentLayout.Layers[0].ResizeMode = ResizeMode.KeepAspect;
            }
            if (ResizeMode.KeepAspect == _currentLayout.Layers[0].ResizeMode)
            {
                LeftUp_CBox.SelectedIndex = 0;
            }
            else
            {
                LeftUp_CBox.SelectedIndex = 1;
            }


            RightUp_CBox.Enabled = _currentLayout.Layers[1].Enabled;
            if (0 == (int)_currentLayout.Layers[1].ResizeMode)
            {
                _currentLayout.Layers[1].ResizeMode = ResizeMode.KeepAspect;
            }
            if (ResizeMode.KeepAspect == _currentLayout.Layers[1].ResizeMode)
            {
                RightUp_CBox.SelectedIndex = 0;
            }
            else
            {
                RightUp_CBox.SelectedIndex = 1;
            }


            LeftDown_CBox.Enabled = _currentLayout.Layers[2].Enabled;
            if (0 == (int)_currentLayout.Layers[2].ResizeMode)
            {
                _currentLayout.Layers[2].ResizeMode = ResizeMode.KeepAspect;
            }
            if (ResizeMode.KeepAspect == _currentLayout.Layers[2].ResizeMode)
            {
                LeftDown_CBox.SelectedIndex = 0;
            }
            else
            {
                LeftDown_CBox.SelectedIndex = 1;
            }


            RightDown_CBox.Enabled = _currentLayout.Layers[3].Enabled;
            if (0 == (int)_currentLayout.Layers[3].ResizeMode)
            {
                _currentLayout.Layers[3].ResizeMode = ResizeMode.KeepAspect;
            }
            if (ResizeMode.KeepAspect == _currentLayout.Layers[3].ResizeMode)
            {
                RightDown_CBox.SelectedIndex = 0;
            }
            else
            {
                RightDown_CBox.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// コンボボックスとカラーのステータスを、有効選択ではないステータスに更新する
        /// </summary>
        private void Set_Clear()
        {
            // Grays out all four quadrants. The layer data is left as it is, and the next
            // selection repaints the quadrants from it.
            RightUp_CBox.Enabled = false;
            LeftUp_CBox.Enabled = false;
            RightDown_CBox.Enabled = false;
            LeftDown_CBox.Enabled = false;
            LeftUpColor.BackColor = Color.Gray;
            RightUpColor.BackColor = Color.Gray;
            LeftDownColor.BackColor = Color.Gray;
            RightDownColor.BackColor = Color.Gray;
        }

        private string GetToolTipString(ScreenLayout layout)
        {            
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Builds one line per enabled layer, each made of a prefix from GetNumColorString
            // followed by a comma-separated list of content types. Layers whose prefix is null or
            // empty add nothing.
            for (int i = 0; i < ScreenLayout.NumberOfLayers; ++i)
            {
                if (layout.Layers[i].Enabled)
                {
                    String numColorString = GetNumColorString(i);
                    if (!String.IsNullOrEmpty(numColorString))
                    {
                        builder.Append(numColorString);
                        // The Video group is listed only while audio is unchecked, matching
                        // OK_Btn_Click, which strips the Video flag when audio is on.
                        if ((layout.Layers[i].SupportedContentsTypes & ContentsLayerTypeFlags.Video) != 0
                            && AudioCheck.Checked != true)
                        {
                            builder.Append(Resources.Video);
                            builder.Append(",");
                            builder.Append(Resources.PictureScroll);
                            builder.Append(",");
                            builder.Append(Resources.PowerPoint);
                            builder.Append(",");
                        }
                        if ((layout.Layers[i].SupportedContentsTypes & ContentsLayerTypeFlags.Picture) != 0)
                        {
                            builder.Append(Resources.Picture);
                            builder.Append(",");
                            builder.Append(Resources.WebPage);
                            builder.Append(",");
                        }
                        if ((layout.Layers[i].SupportedContentsTypes & ContentsLayerTypeFlags.Audio) != 0)
                        {
                            builder.Append(Resources.Audio);
                            builder.Append(",");
                        }
                        if ((layout.Layers[i].SupportedContentsTypes & ContentsLayerTypeFlags.Telop) != 0)
                        {
                            builder.Append(Resources.TextScroll);
                            builder.Append(",");
                        }
                        // When one or more type names have been appended, the last character is
                        // the trailing comma, and it is dropped here before the line break.
                        if (builder.Length >= 1)
                        {
                            builder.Remove(builder.Length - 1, 1);
                        }
                        builder.Append("\r\n");
                    }
                }
            }
            return builder.ToString();
        }
        /// <summary>
        /// Maps layer indexes 0 to 3 to their hint prefixes. Any other index returns null, which
        /// GetToolTipString skips.
        /// </summary>
        private String GetNumColorString(int num)
        {
            switch (num)
            {
                case 0:
                    return Resources.ProgramCtrl_CreateDialogHint_Blue;
                case 1:
                    return Resources.ProgramCtrl_CreateDialogHint_Pink;
                case 2:
                    return Resources.ProgramCtrl_CreateDialogHint_Green;
                case 3:
                    return Resources.ProgramCtrl_CreateDialogHint_Orange;
                default:
                    return null;
            }
        }


        private void LayoutListView_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            // Any tip still showing is removed first, so only the hovered layout's tip stays on
            // screen.
            toolTip1.RemoveAll();
            int index = e.Item.Index;
            // The hovered item's index works as a layoutInfoList index because SetLayoutItems
            // creates items in list order.
            ScreenLayout layout = this._layoutDataList[GetLayoutInfoNum()].layoutInfoList[index].layout;
            
            String str = GetToolTipString(layout);
            if (!String.IsNullOrEmpty(str))
            {
                // The tip is placed relative to the form, at an x equal to the list's width and a
                // y of 0, and is shown for 3000 ms.
                toolTip1.Show(str, this, LayoutListView.Width, 0, 3000);
            }
        }

        private void LayoutListView_MouseMove(object sender, MouseEventArgs e)
        {
            // The `as` cast yields null for any other sender, and in that case the tip is removed.
            LayoutImageListView Lview = sender as LayoutImageListView;

            // While the pointer is over an item, any tip shown for it stays. Once the pointer is
            // over empty space, the tip is cleared.
            if (null != Lview  && null != Lview.GetItemAt(e.X, e.Y))
            {
                return;
            }

            if (null != toolTip1)
            {
                toolTip1.RemoveAll();
            }
        }
    }
}
