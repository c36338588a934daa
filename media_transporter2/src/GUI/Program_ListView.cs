/*
 * A details-view ListView in virtual mode that shows rows from a held list of ListViewItem instead
 * of its own Items collection. Callers pass rows in through Reload, and the control then asks for
 * each visible row through OnRetrieveVirtualItem, which copies its text, icon and tag. Clicking a
 * column header sorts that held list in place, flips the shared sort order, redraws, and then
 * draws an up or down arrow on the header through Win32 header messages. It also adds Ctrl+A
 * select-all, a drop effect for lists of SourceFile, and a helper that formats seconds as
 * HH:mm:ss.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    class Program_ListView : ListView
    {
        //ヘッダー取得メッセージ
        private const int LVM_GETHEADER = 0x101F;
        //ヘッダー項目取得メッセージ
        private const int HDM_GETITEM = 0x120B;
        //ヘッダー項目設定メッセージ
        private const int HDM_SETITEM = 0x120C;

        //ItemListの一時リスト
        private List<ListViewItem> _myItemList;
        //移行予定資材一時保存用
        private List<SourceFile> _fileList;
        //コンテンツマップ一時保存用
        private List<ContentsMap> _mapList;
        //ソート順番
        private SortOrder _order;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Program_ListView()
        {
            _myItemList = new List<ListViewItem>();
            _fileList = new List<SourceFile>();
            _mapList = new List<ContentsMap>();
            _order = SortOrder.None;
            // With VirtualMode on, rows come from OnRetrieveVirtualItem and VirtualListSize rather
            // than Items.Add.
            this.VirtualMode = true;
            this.DoubleBuffered = true; //ダブルバッファ
            //複数のアイテム行選択を許可
            this.MultiSelect = true;
            //一覧で表示
            this.View = System.Windows.Forms.View.Details;
            //すべてのセルを行選択モードにする
            this.FullRowSelect = true;
            //選択した項目を強調表示する
            this.HideSelection = false;
            return;
        }

        /// <summary>
        /// 表示データをリロードする。
        /// </summary>
        /// <param name="itemList">リロード対象のリストビューアイテム。</param>
        public void Reload(List<ListViewItem> itemList)
        {
            // The list reference is kept, not copied, so ColumnSort later reorders the caller's
            // own list.
            _myItemList = itemList;
            // This tells the control how many rows it may request; three items allow indexes 0 to
            // 2.
            VirtualListSize = _myItemList.Count;
            return;
        }

        protected override void OnVirtualItemsSelectionRangeChanged(ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            //仮想ListViewの選択項目が変更された時に、すぐさま選択変更イベントを出すために自力発火させる。
            OnSelectedIndexChanged(e);
            base.OnVirtualItemsSelectionRangeChanged(e);
            return;
        }



        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            if (_myItemList.Count <= 0 && _myItemList.Count <= e.ItemIndex) { return; }
            // The control may pass an empty slot, so a fresh item is made to fill.
            if (e.Item == null) { e.Item = new ListViewItem(); }

            ListViewItem li = _myItemList[e.ItemIndex];

            //アイコン
            if (li.ImageIndex >= 0) { e.Item.ImageIndex = li.ImageIndex; }
            // Sub-item 0 holds the row's main text; the loop adds only as many more as there are
            // columns, so a 5-sub-item row in a 3-column view gets sub-items 1 and 2.
            e.Item.Text = li.SubItems[0].Text;
            for (int i = 1; i < li.SubItems.Count; i++)
            {
                //表示カラム数以上追加しない。追加は遅いので挿げ替えるほうがいいかも。
                if (Columns.Count <= i) { break; }

                e.Item.SubItems.Add(li.SubItems[i].Text);
            }
            if (li.Tag != null) { e.Item.Tag = li.Tag; }
            base.OnRetrieveVirtualItem(e);
        }



        /// <summary>
        /// ソート用の⇔を表示するための処理
        /// </summary>
        /// <param name="index"></param>
        public void SetSortMarker(int index)
        {
            // The header handle exists only after the control handle is created; before that
            // nothing is drawn until the next sort.
            if (this.IsHandleCreated && Environment.OSVersion.Version.Major >= 5)
            {
                // Windowsのバージョンが5以上(Win2000,XP,Vistaなど)の場合でないと「⇔」が出ない
                // この判定をしないと表示に壊れる場合がありました。

                IntPtr ptrHeader = Win32ApiHelper.SendMessage(this.Handle, LVM_GETHEADER, 0, 0);

                for (int i = 0; i < Columns.Count; i++)
                {
                    Win32ApiHelper.HeaderItem mi = new Win32ApiHelper.HeaderItem();
                    mi.Mask = Win32ApiHelper.HeaderItemMask.Format;
                    // Mask asks for the format flags only, so the later set message writes back
                    // this column's own format with just the arrow bits changed.
                    Win32ApiHelper.SendMessage(ptrHeader, HDM_GETITEM, i, ref mi);
                    // Both arrow flags are cleared on every column so only the clicked one shows
                    // an arrow.
                    mi.Format &= ~Win32ApiHelper.ListViewColumnFormat.SortDown & ~Win32ApiHelper.ListViewColumnFormat.SortUp;

                    if (i == index)
                    {
                        // This reads _order after ColumnSort has already flipped it.
                        if (_order == SortOrder.Ascending)
                            mi.Format |= Win32ApiHelper.ListViewColumnFormat.SortUp;
                        else
                            mi.Format |= Win32ApiHelper.ListViewColumnFormat.SortDown;
                    }
                    Win32ApiHelper.SendMessage(ptrHeader, HDM_SETITEM, i, ref mi);
                }
            }
        }

        /// <summary>
        /// カラムをクリックした時
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            ColumnSort(e.Column);
            base.OnColumnClick(e);
        }

        /// <summary>
        /// 内容のソート
        /// </summary>
        /// <param name="columnIndex"></param>
        private void ColumnSort(int columnIndex)
        {
            int idx = columnIndex;
            if (_myItemList.Count <= 0) { return; }

            // None or Descending becomes Ascending, and Ascending becomes Descending. The order is
            // shared by all columns, so after an ascending sort on one column, a click on another
            // column sorts it descending.
            if (_order == SortOrder.Ascending) { _order = SortOrder.Descending; }
            else { _order = SortOrder.Ascending; }

            if (_order == SortOrder.Ascending)
            {
                _myItemList.Sort(delegate (ListViewItem item1, ListViewItem item2)
                {
                    // Text is compared as strings, so "10" sorts before "9".
                    return String.Compare(item1.SubItems[idx].Text, item2.SubItems[idx].Text);
                });
            }
            else
            {
                _myItemList.Sort(delegate (ListViewItem item1, ListViewItem item2) 
                {
                    // Swapping the two arguments reverses the order for a descending sort.
                    return String.Compare(item2.SubItems[idx].Text, item1.SubItems[idx].Text);
                });
            }

            //ソート順を変えたら再表示
            this.Refresh();

            //ソートマーク設置
            SetSortMarker(columnIndex);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(List<SourceFile>)))
            {
                // Copy is allowed only when the dragged data carries a List<SourceFile>; any other
                // data gets no effect.
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
            base.OnDragDrop(drgevent);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && e.Control)
            {
                SelectAll();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// カレントコンテンツの全選択。
        /// </summary>
        private void SelectAll()
        {
            // In virtual mode Items.Count follows VirtualListSize, and each index is added one at
            // a time.
            for (int i = 0; i < this.Items.Count; ++i)
            {
                this.SelectedIndices.Add(i);
            }
        }

        /// <summary>
        /// 再生時間StringフォーマットHH：mm：ssを返す。
        /// </summary>
        /// <param name="dur">引数秒</param>
        /// <returns>変換後</returns>
        public static string GetDurationString(int dur)
        {
            StringBuilder sb = new StringBuilder(); ;

            // For 3725 seconds: Hour 1, Minute floor(125 / 60) = 2, Second 3725 - 3600 - 120 = 5,
            // giving "01:02:05".
            decimal Hour = Math.Floor((decimal)dur / 3600);
            decimal Minute = Math.Floor((dur - Hour * 3600) / 60);
            int Second = dur - (int)Hour * 3600 - (int)Minute * 60;

            // Zero gives an empty string, not "00:00:00".
            if (0 == dur) { return string.Empty; }
            // "00" only pads to two digits, so 100 hours or more prints with three or more digits.
            sb.Append(Hour.ToString("00"));
            sb.Append(":");
            sb.Append(Minute.ToString("00"));
            sb.Append(":");
            sb.Append(Second.ToString("00"));

            return sb.ToString();
        }



    }
}
