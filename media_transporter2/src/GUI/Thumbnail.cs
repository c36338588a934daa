/*
 * Holds small GUI helpers: a record of where a thumbnail layer sits and how it is sized, a button
 * whose Enabled state follows a selection count according to its PLButton_Type, an owner-drawn
 * large-icon list view that outlines selected images, and a file name paired with a registration
 * result code. The types share no state, and callers drive the button by passing the current count
 * to ButtonStateChange.
 */
using media_transporter2.DataStructure;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI {
    /// <summary>
    ///  サムネイルレイアウト情報格納
    /// </summary>
    public class ThumbnailLayout {
        /// <summary>サムネイルイメージ</summary>
        public Image thumbnail;
        /// <summary>リサイズモード</summary>
        public ResizeMode layerResizeMode;
        /// <summary>レイヤー表示サイズ</summary>
        public Size layerSize;
        /// <summary>レイヤー位置</summary>
        public Point layerPosition;
        /// <summary>PictureBoxへの参照</summary>
        public PictureBox pictureBox;
    }

    internal class PLButton : Button {
        private PLButton_Type _type;

        public PLButton(PLButton_Type type) {
            _type = type;
            Size = new Size(113, 23);
            FlatStyle = FlatStyle.Standard;
            BackColor = Color.FromKnownColor(KnownColor.Transparent);
        }

        public PLButton_Type Type {
            get { return _type; }
        }

        /// <summary>
        /// Types other than MultiOK and SingleOnly leave Enabled as it was.
        /// </summary>
        public void ButtonStateChange(int count) {
            if (_type == PLButton_Type.MultiOK) {
                StateChange_M(count);
                return;
            }
            if (_type == PLButton_Type.SingleOnly) {
                StateChange_S(count);
            }
        }

        /// <summary>
        /// Any nonzero count enables, so 0 disables while 1 or 3 enable.
        /// </summary>
        private void StateChange_M(int cnt) {
            if (cnt == 0) {
                //ゼロ件 未押下
                Enabled = false;
                return;
            }
            //複数件 有効
            Enabled = true;
        }

        /// <summary>
        /// Enabled only for exactly one item, so 0 or 2 disable.
        /// </summary>
        private void StateChange_S(int cnt) {
            if (cnt == 1) {
                //一件 有効
                Enabled = true;
                return;
            }
            //0件.複数件 無効
            Enabled = false;
        }
    }

    internal class LayoutImageListView : ListView {
        public LayoutImageListView() {
            DoubleBuffered = true;
            View = View.LargeIcon;
            OwnerDraw = true;
            DrawItem += LayoutImageListView_DrawItem;
        }

        /// <summary>
        /// Without LargeImageList nothing is drawn, and item text is never drawn here.
        /// </summary>
        void LayoutImageListView_DrawItem(object sender, DrawListViewItemEventArgs e) {
            if (LargeImageList == null) {
                return;
            }

            // ImageIndex has to be a valid index into LargeImageList.
            Image layerImage = LargeImageList.Images[e.Item.ImageIndex];
            // Each image is offset 30 px right and 3 px down from its item bounds.
            Point imagePoint = new Point(e.Bounds.X + 30, e.Bounds.Y + 3);

            if (e.Item.Selected) {
                //選択時は枠線表示
                e.Graphics.DrawImage(layerImage, imagePoint);
                Rectangle rect = new Rectangle {
                    Size = new Size(layerImage.Width, layerImage.Height),
                    Location = imagePoint
                };
                // The outline matches the image's own size and origin, so the 2 px blue pen frames
                // its edge.
                e.Graphics.DrawRectangle(new Pen(Color.Blue, 2), rect);
            } else {
                e.Graphics.DrawImage(layerImage, imagePoint);
            }
        }
    }

    public class RegistFailInfo {
        public String FileName;
        public UInt32 ResultCode;

        public RegistFailInfo(String fileName, uint result) {
            FileName = fileName;
            ResultCode = result;
        }
    }
}
