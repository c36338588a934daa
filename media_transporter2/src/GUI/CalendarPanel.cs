/*
 * Shows one month of a package's schedule as a read-only grid of six rows and seven columns,
 * starting on Sunday, and lets the user pick days of that month. Initialize builds the columns and
 * must run first. SetDispCalendar chooses the month and SetCurrentPackage chooses the package;
 * both, like ReloadDisplay, rebuild every cell through SetSquares. SetSquares stores a
 * CalendarCellInfo in each cell's Tag, and the painting, selection, Ctrl+A and GetSelectedDate
 * code all read that Tag, treating cells of the neighbouring months as disabled. Colors and labels
 * come from the package's schedules: a single-date entry wins over a weekly one, and a weekly one
 * wins over an every-day one.
 */
using media_transporter2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using media_transporter2.DataStructure;

namespace media_transporter2.GUI
{
    public class CalendarPanel : DataGridView
    {
        /// <summary>
        /// Displayed year and month. Both stay 0 until SetDispCalendar runs, and SetSquares cannot
        /// build dates from 0.
        /// </summary>
        int _year;

        int _month;

        /// <summary>
        /// Supplies TimetableMgr, which turns a schedule's TimetableId into the name shown in a
        /// cell.
        /// </summary>
        media_transporter2.DataStructure.Project _project;

        /// <summary>
        /// Package whose Schedules color the grid. While it is null, every day of the displayed
        /// month keeps DEFAULT_COLOR and has no timetable name.
        /// </summary>
        media_transporter2.DataStructure.Package _currentPackage;

        /// <summary>
        /// Six rows of seven days. SetSquares pads the date list with next-month days until it
        /// reaches this count.
        /// </summary>
        const int MAX_DATE_NUM = 42;

        /// <summary>
        /// Background for each schedule kind: DEFAULT_COLOR for unscheduled days, EVERYDAY_COLOR
        /// for a Default schedule, EVERYWEEK_COLOR for an EveryWeek schedule on that weekday, and
        /// DAYLY_COLOR for a schedule with a full date.
        /// </summary>
        Color DEFAULT_COLOR = System.Drawing.Color.FromArgb(255, 255, 255);
        Color EVERYDAY_COLOR = System.Drawing.Color.FromArgb(220, 220, 240);
        Color EVERYWEEK_COLOR = System.Drawing.Color.FromArgb(220, 240, 220);
        Color DAYLY_COLOR = System.Drawing.Color.FromArgb(240, 220, 220);

        public CalendarPanel(media_transporter2.DataStructure.Project project)
        {
            _project = project;
        }

        /// <summary>
        /// Sizes come from the control's current size, so call this after the panel is laid out.
        /// For example, a width of 700 gives seven columns of 100 pixels, and the height minus the
        /// header is split into six row heights.
        /// </summary>
        public void Initialize()
        {
            var cellWidth = this.Width / 7;
            var cellHeight = (this.Height - ColumnHeadersHeight) / 6;

            this.ReadOnly = true;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Clicking a weekday header selects that whole column; OnSelectionChanged then drops
            // the cells that belong to other months.
            this.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            RowHeadersVisible = false;
            this.AllowUserToAddRows = false;
            this.AllowUserToResizeColumns = false;
            this.AllowUserToResizeRows = false;
            this.AllowUserToOrderColumns = false;
            this.AllowUserToDeleteRows = false;
            this.RowTemplate.Height = cellHeight;

            // One cell object serves as the template for all seven columns.
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewColumn column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Sun";
            column.HeaderText = Properties.Resources.SunDay;
            // The Sunday header and cells are drawn red; Saturday, further down, uses blue.
            column.HeaderCell.Style.ForeColor = Color.Red;
            column.DefaultCellStyle.ForeColor = Color.Red;
            // Sorting stays off because header clicks select columns, and column header selection
            // cannot be combined with automatic sorting.
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Width = cellWidth;
            this.Columns.Add(column);

            column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Mon";
            column.HeaderText = Properties.Resources.MonDay;
            column.Width = cellWidth;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Columns.Add(column);

            column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Tue";
            column.HeaderText = Properties.Resources.TuesDay;
            column.Width = cellWidth;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Columns.Add(column);

            column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Wed";
            column.HeaderText = Properties.Resources.WednesDay;
            column.Width = cellWidth;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Columns.Add(column);

            column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Thu";
            column.HeaderText = Properties.Resources.ThursDay;
            column.Width = cellWidth;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Columns.Add(column);

            column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Fri";
            column.HeaderText = Properties.Resources.FriDay;
            column.Width = cellWidth;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Columns.Add(column);

            column = new DataGridViewColumn();
            column.CellTemplate = cell;
            column.Name = "Sat";
            column.HeaderText = Properties.Resources.SaturDay;
            column.HeaderCell.Style.ForeColor = Color.Blue;
            column.DefaultCellStyle.ForeColor = Color.Blue;
            column.Width = cellWidth;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Columns.Add(column);




        }

        protected override void OnResize(EventArgs e)
        {
            // Only widths follow the new size; row heights keep the value set in Initialize.
            // Integer division leaves the remainder unused, so 705 pixels give 100 per column.
            // Before Initialize there are no columns, and the loop does nothing.
            var cellWidth = this.Width / 7;
            for (int i = 0; i < this.Columns.Count; i++)
            {
                this.Columns[i].Width = cellWidth;
            }
            base.OnResize(e);
        }


        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Header cells have negative indices and keep the default painting.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                base.OnCellPainting(e);
                return;
            }
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && (e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                var timeTableName = "";
                var cellInfo = this.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as CalendarCellInfo;
                // A cell without a CalendarCellInfo is left with Handled false, so the grid paints
                // it in its usual way.
                if (cellInfo == null) return;
                timeTableName = cellInfo.timeTableName;

                DataGridViewPaintParts parts = e.PaintParts    // back color 消す
                      & (DataGridViewPaintParts.Background | DataGridViewPaintParts.SelectionBackground);
                // The background is painted first so that the text drawn next sits on top of the
                // cell's BackColor or selection color.
                e.Paint(e.ClipBounds, parts);

                Rectangle rtCell = this.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                PointF point = new PointF();
                point.X = rtCell.X;
                point.Y = rtCell.Y;

                var font = new Font(this.Font.FontFamily, 9);

                // The top-left label is the day number, plus a marker for Default and EveryWeek
                // days. OneDay and None days show only the number, e.g. "5".
                var dayText = cellInfo.date.Day.ToString();
                if (cellInfo.type == ScheduleTypes.Default)
                {
                    dayText += " " + Properties.Resources.CalendarState_EveryDay;
                }
                else if (cellInfo.type == ScheduleTypes.EveryWeek)
                {
                    dayText += " " + Properties.Resources.CalendarState_EveryWeek;
                }
                e.Graphics.DrawString(dayText,
                   font,
                   new SolidBrush(Color.Black), point);

                var cellText = CreateCellValueString(timeTableName, font, this.Rows[e.RowIndex].Cells[e.ColumnIndex].Size);     // テキスト編集

                // The timetable text starts about mid-height. With a 60-pixel cell and a 14-pixel
                // font line it starts 30 - 7 = 23 pixels below the top.
                point.Y += rtCell.Height / 2 - font.Height / 2;
                e.Graphics.DrawString(cellText,
                    font, new SolidBrush(Color.Black), point);


                // The remaining parts, such as the border, are painted after the text so they are
                // not covered. Setting Handled then stops the grid from painting the cell again.
                DataGridViewPaintParts removeParts = e.PaintParts
                     & ~(parts);
                e.Paint(e.ClipBounds, removeParts);

                e.Handled = true;
            }
        }


        protected override void OnSelectionChanged(EventArgs e)
        {
            // Runs on every selection change and unselects each cell whose Tag is set but is not
            // an enabled CalendarCellInfo, so days of neighbouring months don't stay selected.
            // Cells with no Tag are left as they are.
            for (int i = 0; i < this.SelectedCells.Count; i++)
            {
                if (this.SelectedCells[i].Tag != null)
                {
                    var cellInfo = this.SelectedCells[i].Tag as CalendarCellInfo;
                    if (cellInfo == null || cellInfo.enabled == false)
                    {
                        this.SelectedCells[i].Selected = false;
                    }
                }
            }

            base.OnSelectionChanged(e);

        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+A selects exactly the enabled days and unselects the cells of other months.
            if (e.KeyCode == Keys.A && e.Control)
            {
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    for (int j = 0; j < this.Rows[i].Cells.Count; j++)
                    {

                        var cellInfo = this.Rows[i].Cells[j].Tag as CalendarCellInfo;
                        if (cellInfo != null)
                        {
                            this.Rows[i].Cells[j].Selected = cellInfo.enabled;
                        }
                    }
                }
            }

            base.OnKeyDown(e);
        }

        void SetSquares()
        {
            // Rows.Clear below drops the selection, so the selected grid positions are saved
            // first. Positions are kept, not dates, so after a month change the same squares are
            // selected again.
            List<CellInfo> curSelectedList = new List<CellInfo>();
            for (int i = 0; i < this.SelectedCells.Count; i++)
            {
                CellInfo info = new CellInfo();
                info.ColumnIndex = this.SelectedCells[i].ColumnIndex;
                info.RowIndex = this.SelectedCells[i].RowIndex;
                curSelectedList.Add(info);
            }

            this.Rows.Clear();

            // Needs the seven columns from Initialize, because Rows.Add fails on a grid that has
            // no columns.
            for (int i = 0; i < 6; i++)
            {
                this.Rows.Add();
            }

            int monthDate = GetDaysInMonth();


            // Cells run in this order: previous-month days, the days of this month, then
            // next-month days up to 42 cells. Example: a 31-day month starting on Wednesday gives
            // 3 + 31 + 8 = 42.
            var dateList = new List<CalendarCellInfo>();
            dateList.AddRange(GetDaysInLastMonth().ToList());

            for (int i = 1; i <= monthDate; i++)
            {
                var info = new CalendarCellInfo();
                info.date = new DateTime(this._year, _month, i);
                info.enabled = true;
                dateList.Add(info);

            }

            dateList.AddRange(GetDaysInNextMonth(MAX_DATE_NUM - dateList.Count));

            var rowIndex = 0;
            var colIndex = 0;
            foreach (var info in dateList)
            {
                // Days of other months are gray and get no schedule lookup, so they never carry a
                // timetable name.
                Color fillColor = DEFAULT_COLOR;
                if (!info.enabled)
                {
                    fillColor = System.Drawing.Color.Gray;
                }
                else if (this._currentPackage != null)
                {

                    // The checks run in rising priority, and each later match overwrites type,
                    // name and color. No dated schedule for the day gives None. Any Default
                    // schedule in the package, whatever its date, gives Default. An EveryWeek
                    // schedule for this weekday gives EveryWeek. A schedule whose year, month and
                    // date equal this day gives OneDay. Only the first match of each kind names
                    // the timetable.
                    if (!_currentPackage.Schedules.Where(list => list.Year > 0 && list.Month > 0 && list.Date > 0 && info.date == new DateTime(list.Year, list.Month, list.Date)).Any())
                    {
                        info.type = ScheduleTypes.None;
                        fillColor = DEFAULT_COLOR;
                    }

                    var daily = _currentPackage.Schedules.Where(list => list.Type == ScheduleTypes.Default);
                    if (daily.Any())
                    {
                        info.type = ScheduleTypes.Default;
                        info.timeTableName = _project.TimetableMgr.Load(daily.First().TimetableId).Name;
                        fillColor = EVERYDAY_COLOR;
                    }

                    var weekly = _currentPackage.Schedules.Where(list => list.Type == ScheduleTypes.EveryWeek && list.DayOfWeek == info.date.DayOfWeek);
                    if (weekly.Any())
                    {
                        info.type = ScheduleTypes.EveryWeek;
                        info.timeTableName = _project.TimetableMgr.Load(weekly.First().TimetableId).Name;
                        fillColor = EVERYWEEK_COLOR;
                    }

                    // The schedule's Type is not checked here; any entry whose complete date
                    // matches this day counts.
                    var onedate = _currentPackage.Schedules.Where(list => list.Year != 0 &&  list.Month != 0 && list.Date != 0 && 
                    new DateTime(list.Year, list.Month, list.Date) == info.date);
                    if (onedate.Any())
                    {
                        info.type = ScheduleTypes.OneDay;
                        info.timeTableName = _project.TimetableMgr.Load(onedate.First().TimetableId).Name;
                        fillColor = DAYLY_COLOR;
                    }
                }

                // Rows were recreated above, so a tooltip appears only on cells that were given a
                // name in this pass.
                this.Rows[rowIndex].Cells[colIndex].Style.BackColor = fillColor;
                this.Rows[rowIndex].Cells[colIndex].Tag = info;
                if (!string.IsNullOrEmpty(info.timeTableName))
                {
                    this.Rows[rowIndex].Cells[colIndex].ToolTipText = info.timeTableName;
                }
                // Column 0 is Sunday. After Saturday (6) the next date starts a new row, so 42
                // dates fill rows 0 to 5 exactly.
                colIndex++;
                if (colIndex > 6)
                {
                    rowIndex++;
                    colIndex = 0;
                }

            }
            // A disabled grid ends with nothing selected; the old selection is not restored and no
            // default day is chosen.
            if (this.Enabled == false)
            {
                this.ClearSelection();
                return;
            }
            if (curSelectedList.Count > 0)
            {
                foreach (var cell in curSelectedList)
                {
                    if (cell.RowIndex >= 0 && cell.ColumnIndex >= 0)
                    {
                        this.Rows[cell.RowIndex].Cells[cell.ColumnIndex].Selected = true;
                    }
                }
            }
            else
            {
                // With no earlier selection, the first day of the displayed month is chosen.
                this.SelectFirstDay();
            }
        }

        /// <summary>
        /// Scans row by row, left to right, and selects the first enabled cell, which is day 1 of
        /// the displayed month.
        /// </summary>
        private void SelectFirstDay()
        {
            for (int i = 0; i < this.Rows.Count; i++)
            {
                for (int j = 0; j < this.Rows[i].Cells.Count; j++)
                {
                    if (this.Rows[i].Cells[j].Tag != null)
                    {
                        var cellInfo = this.Rows[i].Cells[j].Tag as CalendarCellInfo;
                        if (cellInfo == null) continue;
                        if (cellInfo.enabled)
                        {
                            this.Rows[i].Cells[j].Selected = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits src into at most two lines for the cell size, using StringChecker.Get_OverNum's
        /// result n as the count of trailing characters to move on. Example: a 20-character name
        /// with n = 8 gives a 12-character first line. If the 8-character rest returns n = 3, the
        /// second line keeps 8 - 3 - 2 = 3 characters plus "...".
        /// </summary>
        string CreateCellValueString(string src, Font fnt, Size size)
        {
            if (string.IsNullOrEmpty(src))
            {
                return string.Empty;
            }

            StringBuilder dst = new StringBuilder();

            int n = StringChecker.Get_OverNum(src, fnt, size);
            if (n <= 0)
            {
                // When n is zero or less, src is returned unchanged as a single line.
                return src;
            }
            dst.AppendLine(src.Substring(0, src.Length - n));
            src = src.Substring(src.Length - n, n);
            n = StringChecker.Get_OverNum(src, fnt, size);
            if (n > 0)
            {
                dst.Append(src.Substring(0, src.Length - n - 2));
                dst.Append("...");
            }
            else
            {
                dst.Append(src);
            }

            return dst.ToString();

        }

        /// <summary>
        /// SetDispCalendar must have set the year and month before this runs.
        /// </summary>
        public void SetCurrentPackage(media_transporter2.DataStructure.Package package)
        {
            this._currentPackage = package;
            this.SetSquares();
        }

        /// <summary>
        /// The month is 1 to 12; DateTime rejects other values when SetSquares builds the dates.
        /// </summary>
        public void SetDispCalendar(int year, int month)
        {
            this._year = year;
            this._month = month;
            this.SetSquares();
        }

        /// <summary>
        /// Rebuilds the grid from the current month and package, for example after that package's
        /// schedules change.
        /// </summary>
        public void ReloadDisplay()
        {
            SetSquares();
        }

        /// <summary>
        /// Sunday is 0 and Saturday is 6, the same order as the columns.
        /// </summary>
        DayOfWeek GetFirstDayofWeek()
        {
            var date = new DateTime(this._year, _month, 1);
            return date.DayOfWeek;
        }

        int GetDaysInMonth()
        {
            return DateTime.DaysInMonth(this._year, _month);
        }

        /// <summary>
        /// Returns the previous-month days that fill the cells before day 1. dayOfWeek ends one
        /// below the number of days to add. A month starting on Wednesday (3) gives 2, so days
        /// num-2 to num fill Sunday to Tuesday. A month starting on Sunday gives 6, so a full week
        /// of previous-month days fills row 0 and day 1 starts row 1. AddDays(-1) moves January
        /// back to December of the prior year.
        /// </summary>
        CalendarCellInfo[] GetDaysInLastMonth()
        {

            var dateList = new List<CalendarCellInfo>();

            var thisMonth = new DateTime(this._year, _month, 1);

            var lastDate = thisMonth.AddDays(-1);
            var dayOfWeek = (int)GetFirstDayofWeek() - 1;
            if (dayOfWeek < 0) dayOfWeek = 6;

            var num = DateTime.DaysInMonth(lastDate.Year, lastDate.Month);

            for (var i = num - dayOfWeek; i <= num; i++)
            {
                var info = new CalendarCellInfo();
                info.date = new DateTime(lastDate.Year, lastDate.Month, i);
                info.enabled = false;
                dateList.Add(info);


            }
            return dateList.ToArray();
        }

        /// <summary>
        /// Returns days 1 to num of the next month, all disabled; AddMonths carries December into
        /// January of the next year. num is what remains of the 42 cells, 4 to 13 for real months.
        /// </summary>
        CalendarCellInfo[] GetDaysInNextMonth(int num)
        {
            var dateList = new List<CalendarCellInfo>();

            var thisMonth = new DateTime(this._year, _month, 1);

            var nextMonth = thisMonth.AddMonths(1);


            for (var i = 1; i <= num; i++)
            {
                var info = new CalendarCellInfo();
                info.date = new DateTime(nextMonth.Year, nextMonth.Month, i);
                info.enabled = false;
                dateList.Add(info);


            }
            return dateList.ToArray();
        }

        /// <summary>
        /// Returns the CalendarCellInfo of each selected day of the displayed month, in
        /// SelectedCells order, or an empty array when none is selected.
        /// </summary>
        public CalendarCellInfo[] GetSelectedDate()
        {
            var list = new List<CalendarCellInfo>();
            foreach (DataGridViewCell cell in this.SelectedCells)
            {
                var cellInfo = cell.Tag as CalendarCellInfo;
                if (cellInfo != null && cellInfo.enabled)
                {
                    list.Add(cellInfo);
                }
            }

            return list.ToArray();
        }
    }

    /// <summary>
    /// SetSquares stores one of these in each cell's Tag. enabled is true only for days of the
    /// displayed month, and timeTableName stays null when no schedule applies.
    /// </summary>
    public class CalendarCellInfo
    {
        public DateTime date;
        public string timeTableName;
        public ScheduleTypes type;
        public bool enabled;
    }

    /// <summary>
    /// Grid position that SetSquares saves so it can restore the selection after the rows are
    /// rebuilt.
    /// </summary>
    public class CellInfo
    {
        public int ColumnIndex;
        public int RowIndex;
    }


}
