using System.Drawing;
using System.Windows.Forms;
using media_transporter2.Properties;
using media_transporter2.Utilities;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 3値チェックボックス付きリストビュー
    /// 
    ///  OnMouseClick
    ///    マウス座標にあるItemについて、マウスのX座標がアイテム位置以下の場合に、
    ///    CheckStateChange を実行
    /// 
    /// OnKeyPress
    ///   スペースキーが押された際に、
    ///   SelectedItems に1つだけ値が入っている場合に、そのSelectedItemsの値に対して
    ///   CheckStateChangeを実行する。
    /// 
    /// CheckStateChange
    ///   受け取ったアイテムを次のチェック状態に移す
    ///   ただし、状態は 0～2 で一巡する
    /// 
    /// </summary>
    public class ThreeStateCheckboxListview : ListView
    {
        protected ImageList checkboxImageList;

        /// <summary>
        /// The image order fixes the meaning of StateImageIndex: 0 unchecked, 1 checked, 2
        /// intermediate, matching the 0-2 cycle in CheckStateChange.
        /// </summary>
        public ThreeStateCheckboxListview()
        {
            // イメージリストにイメージを登録
            checkboxImageList = new ImageList();
            checkboxImageList.Images.Add(Resources.cb_unchecked);
            checkboxImageList.Images.Add(Resources.cb_checked);
            checkboxImageList.Images.Add(Resources.cb_intermediate);

            // Resourcesから取ってくるとサイズが変わってしまうので再設定
            // DPI対策
            Size checkboxSize = checkboxImageList.ImageSize;
            // DpiScale is truncated to an integer before multiplying, so a scale of 1.5 keeps 16
            // pixels at 16, and only whole scales enlarge.
            checkboxSize.Height = (int)DpiHelper.DpiScale * checkboxSize.Height;
            checkboxSize.Width = (int)DpiHelper.DpiScale * checkboxSize.Width;
            checkboxImageList.ImageSize = checkboxSize;

            // リストビューにイメージリストを登録
            //  -- State image list is something that will specify the state of a list item.
            this.StateImageList = checkboxImageList;

            // The items draw their check box themselves: Mono draws a state image only in a
            // CheckBoxes list, and then by Checked rather than by StateImageIndex.
            this.OwnerDraw = true;
        }

        /// <summary>
        /// Draws the check box of the item's state at its left, then its text.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            var box = checkboxImageList.ImageSize;
            var bounds = e.Bounds;
            e.DrawBackground();
            if (e.Item.StateImageIndex >= 0 && e.Item.StateImageIndex < checkboxImageList.Images.Count)
            {
                checkboxImageList.Draw(e.Graphics, bounds.X, bounds.Y + (bounds.Height - box.Height) / 2, e.Item.StateImageIndex);
            }

            // The item is laid out for its text alone, so the text after the check box may run
            // past the item's bounds.
            var text = new Rectangle(bounds.X + box.Width + 2, bounds.Y, TextRenderer.MeasureText(e.Item.Text, Font).Width, bounds.Height);
            e.Graphics.SetClip(ClientRectangle);
            var color = ForeColor;
            var back = BackColor;
            if (e.Item.Selected)
            {
                back = SystemColors.Highlight;
                color = SystemColors.HighlightText;
            }
            using (var brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, text);
            }
            TextRenderer.DrawText(e.Graphics, e.Item.Text, Font, text, color, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        /// <summary>
        /// イベントハンドラ：マウスでクリックされた際に呼ばれる関数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            ListViewItem lvi = this.HitTest(e.Location).Item;
            if (lvi != null)
            {
                // A click counts as a checkbox hit only on the check box drawn at the item's left.
                if (e.X < lvi.Bounds.X + checkboxImageList.ImageSize.Width)
                {
                    // チェックボックス上での Click です
                    this.CheckStateChange(lvi);
                    OnItemChecked(new ItemCheckedEventArgs(lvi));
                }
            }

            base.OnMouseClick(e);
        }

        /// <summary>
        /// スペースキー押し時の event handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Space acts only when exactly one item is selected; with several or none, nothing
            // changes.
            if ((e.KeyChar == ' ') && (this.SelectedItems.Count == 1))
            {
                this.CheckStateChange(this.SelectedItems[0]);
                OnItemChecked(new ItemCheckedEventArgs(this.SelectedItems[0]));
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// チェック状態変化関数
        /// </summary>
        /// <param name="lvi"></param>
        protected virtual void CheckStateChange(ListViewItem lvi)
        {
            // An item with no state image (-1) becomes 0, unchecked, on its first change.
            int state = lvi.StateImageIndex;
            state++;
            if (state >= 3)
            {
                state = 0;
            }
            lvi.StateImageIndex = state;
        }
        
    }
}
