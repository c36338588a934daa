/*
 * Shows one month of a package's schedule as a grid with one row and one column per day, with 24
 * hour labels as row headers. Each cell is a TimetablePanel whose timeline items are sized from
 * their start and end times. UpdateSchedule fills a fixed 31-slot timetable array for the display
 * month from the package's schedules through the timetable manager. UpdateCalendarView then
 * rebuilds the columns from that array, and OnRenderSizeChanged recomputes hour height and day
 * width before rebuilding again. Cell selection and timeline radio-button checks set
 * SelectedTimetable and SelectedTimeline, raising their change events. Steps that need generated
 * cells are queued through Dispatcher.BeginInvoke at Loaded priority.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// SchedulePanel.xaml の相互作用ロジック
    /// </summary>
    public partial class SchedulePanel : UserControl, IComponentConnector, IStyleConnector
    {
        public Timetable SelectedTimetable
        {
            get { return _selectedTimetable; }
            private set
            {
                // Assigning the timetable already selected does nothing and raises no event.
                if (_selectedTimetable != value)
                {
                    _selectedTimetable = value;

                    // 選択中のハイライトを反映させる為に、DisplayDateは日付のみ書き換える
                    DateTime dt = GetDateTimeFromTimetableId(_selectedTimetable.Id);
                    // A default DateTime means no day was found for the timetable, so the display
                    // date is left unchanged; writing the field directly skips the scroll and
                    // rebuild that the DisplayDate setter performs.
                    if (dt.CompareTo(new DateTime()) != 0)
                        _displayDate = dt;

                    if (SelectedTimetableChanged != null)
                        SelectedTimetableChanged(this, new EventArgs());
                }
            }
        }
        public Timeline SelectedTimeline
        {
            get { return _selectedTimeline; }
            private set
            {
                if (_selectedTimeline != value)
                {
                    _selectedTimeline = value;
                    if (SelectedTimelineChanaged != null)
                        SelectedTimelineChanaged(this, new EventArgs());
                }
            }
        }
        public TimetableManager TimetableManager { get { return _timetableMgr; } set { _timetableMgr = value; } }
        public ContentsProgramManager ProgramManager { get { return _programMgr; } set { _programMgr = value; } }
        /// <summary>
        /// Replacing the package reloads every day slot through UpdateSchedule; assigning the same
        /// package does nothing.
        /// </summary>
        public Package DisplayPackage
        {
            get { return _displayPackage; }
            set
            {
                if (_displayPackage != value)
                {
                    _displayPackage = value;
                    UpdateSchedule();
                }
            }
        }
        public DateTime DisplayDate
        {
            get { return _displayDate; }
            set 
            {
                // The check compares the full incoming value, but only its date part is stored, so
                // a value on the same day with a nonzero time still rescrolls and rebuilds.
                if(_displayDate != value)
                {
                    _displayDate = new DateTime(value.Year, value.Month, value.Day);
                    // Scrolling runs before the rebuild and uses the day just stored.
                    ScrollIntoSelectedColumn();
                    UpdateSchedule();
                }
            }
        }
        public event EventHandler SelectedTimetableChanged;
        public event EventHandler SelectedTimelineChanaged;

        /// <summary>
        /// The slot array always has 31 entries; UpdateCalendarView shows only as many as the month
        /// has days, and slots past the month's end hold empty timetables.
        /// </summary>
        private const int MAX_MONTH_DATE_NUM = 31;
        /// <summary>
        /// Hour rows per day; a TimetablePanel is this many _timeHeight units tall.
        /// </summary>
        private const int MAX_TIME_NUM = 24;
        private const double ROW_HEADER_WIDTH = 50;
        private const double COLUMN_HEADER_HEIGHT = 50;
        /// <summary>
        /// View model of the timeline radio button currently checked; cleared when the selection
        /// moves to another timetable.
        /// </summary>
        private TimelineViewModel _selectedTimelineViewModel = null;
        private Timetable _selectedTimetable;
        private Timeline _selectedTimeline;
        private TimetableManager _timetableMgr;
        private ContentsProgramManager _programMgr;
        private Package _displayPackage;
        private DateTime _displayDate;
        private Timetable[] _timetables;
        /// <summary>
        /// One-shot override for the display day's slot, consumed and reset by the next
        /// UpdateSchedule.
        /// </summary>
        private Timetable _temporaryTimetable = null;
        /// <summary>
        /// Pixel height of one hour and, below, width of one day column; both stay zero until
        /// OnRenderSizeChanged finds the grid's scrollbar.
        /// </summary>
        private double _timeHeight;
        private double _dateWidh;

        public SchedulePanel()
        {
            InitializeComponent();

            CalendarList.ItemsSource = new CalendarRowViewModel[] { new CalendarRowViewModel() };
            this.Loaded += SchedulePanelLoaded;

            // Pre-filling with empty timetables keeps every slot non-null before the first
            // UpdateSchedule, which returns early while no timetable manager is set.
            _timetables = new Timetable[MAX_MONTH_DATE_NUM];
            for (int i = 0; i < MAX_MONTH_DATE_NUM; i++) _timetables[i] = new Timetable();

            CalendarList.RowHeaderWidth = ROW_HEADER_WIDTH;
            CalendarList.ColumnHeaderHeight = COLUMN_HEADER_HEIGHT;
        }

        // 表示
        public void SetSelectedTimetableWithDate(Timetable tbl,DateTime date)
        {
            // Writes the date field directly, so there is no scroll; if the timetable manager is
            // still null, UpdateSchedule returns early and the override stays pending until a
            // later call.
            _temporaryTimetable = tbl;
            _displayDate = new DateTime(date.Year, date.Month, date.Day);
            UpdateSchedule();
        }

        public void SetSelectedTimelineById(int id)
        {
            // Deferred to Loaded priority so that panels from a preceding rebuild exist. The id is
            // an index into the selected timetable's Timelines; an out-of-range id yields null and
            // clears SelectedTimeline.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(()=> {
                if (_selectedTimetable == null) return;
                Timeline selected = _selectedTimetable.Timelines.ElementAtOrDefault(id);
                if (selected == null)
                {
                    SelectedTimeline = null;
                    return;
                }

                SelectedTimeline = selected;
                UpdateTimelineSelectedState(id);
            }));
        }

        public void UpdateSchedule()
        {
            if (_timetableMgr == null) return;

            for (int i = 0; i < MAX_MONTH_DATE_NUM; i++)
            {
                if (_displayPackage == null)
                {
                    _timetables[i] = new Timetable();
                    continue;
                }
                // Only year, month and day are matched, not schedule type, and the first match
                // wins. For example, a schedule on day 5 of the display month with timetable id 12
                // makes slot 4 hold _timetableMgr.Load(12).
                var result = from sch in _displayPackage.Schedules
                             where (sch.Year == _displayDate.Year) && (sch.Month == _displayDate.Month) && (sch.Date == i + 1)
                             select sch;
                
                Schedule schedule = result.FirstOrDefault();
                if (schedule == null)
                    _timetables[i] = new Timetable();
                else
                    _timetables[i] = _timetableMgr.Load(schedule.TimetableId);
            }

            // 設定中のタイムテーブルを上書き表示
            if (_temporaryTimetable != null)
            {
                // The override lands in the display day's slot, replacing whatever the package
                // supplied for that day.
                _timetables[_displayDate.Day - 1] = _temporaryTimetable;
                _temporaryTimetable = null;
            }

            UpdateCalendarView();
            
            // Columns were just regenerated, so highlighting the display day's cell waits until
            // they are loaded.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                //編集中はハイライト
                UpdateCellSelectedState(new DataGridCellInfo(CalendarList.Items[0], CalendarList.Columns[_displayDate.Day - 1]));
            }));
        }

        /// <summary>
        /// Rebuilds every column from the current slots and sizes, which is why both UpdateSchedule
        /// and OnRenderSizeChanged call it.
        /// </summary>
        private void UpdateCalendarView()
        {
            // 古いものをすべて削除
            CalendarList.Columns.Clear();

            // 表示
            for (int i = 0; i < DaysInMonth(_displayDate.Year, _displayDate.Month); ++i)
            {
                DataTemplate template = new DataTemplate();
                template.VisualTree = new FrameworkElementFactory(typeof(TimetablePanel));
                // Every panel reports timeline checks to TimelineChecked.
                template.VisualTree.AddHandler(TimetablePanel.TimelineCheckedEvent, new RoutedEventHandler(TimelineChecked));
                template.VisualTree.SetValue(TimetablePanel.HeightProperty, _timeHeight * MAX_TIME_NUM);
                // Item heights and margins are computed now from _timeHeight, so a resize needs a
                // full rebuild.
                template.VisualTree.SetValue(TimetablePanel.ItemsSourceProperty, GetDateDataFromTimetable(_timetables[i]));
                // The column index stored here is read back by TimelineChecked to find the
                // matching timetable slot.
                template.VisualTree.SetValue(AttachedIdExtension.IdProperty, i);

                FrameworkElement headerElement = GetColumnHeaderContent(_displayDate.Year, _displayDate.Month, i + 1);

                CalendarList.Columns.Add(new DataGridTemplateColumn()
                {
                    CellTemplate = template,
                    Width = _dateWidh,
                    Header = headerElement
                });
            }
        }
        private void UpdateCellSelectedState(DataGridCellInfo cellInfo)
        {
            // Sets the current cell and selects it only if it is not already selected.
            if (!CalendarList.SelectedCells.Contains(cellInfo))
            {
                CalendarList.CurrentCell = cellInfo;
                CalendarList.SelectedCells.Add(cellInfo);
            }
        }
        private void UpdateTimelineSelectedState(int id)
        {
            // Locates the selected timetable's column by its reference position in the slot array.
            int index = _timetables.ToList().IndexOf(_selectedTimetable);

            TimetablePanel tp = GetTimetablePanelById(index);
            if (tp == null) return;
            // Marks the id-th timeline view model in that panel as checked.
            tp.ItemsSource.ElementAt(id).IsChecked = true;
        }
        private void UpdateRowHeaderLabel()
        {
            // Builds 24 labels, "00:00" through "23:00", each _timeHeight tall so they line up
            // with the hour scale used for timeline heights; each label is 10 units narrower than
            // the header.
            CalendarList.RowHeaderTemplate = new DataTemplate();
            CalendarList.RowHeaderTemplate.VisualTree = new FrameworkElementFactory(typeof(StackPanel));
            for (int i = 0; i < MAX_TIME_NUM; i++)
            {
                FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock));
                textFactory.SetValue(TextBlock.TextProperty, string.Format("{0:00}:00", i));
                textFactory.SetValue(TextBlock.HeightProperty, _timeHeight);
                textFactory.SetValue(TextBlock.WidthProperty, ROW_HEADER_WIDTH - 10);
                textFactory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
                CalendarList.RowHeaderTemplate.VisualTree.AppendChild(textFactory);
            }
        }
        private void ScrollIntoSelectedColumn()
        {
            ScrollViewer scrView = GetChildElement<ScrollViewer>(CalendarList);
            if (scrView != null)
            {
                // Puts the display day's column at the left edge; for example, day 10 with columns
                // 100 wide gives an offset of 900.
                scrView.ScrollToHorizontalOffset(_dateWidh * (_displayDate.Day - 1));
            }
        }

        /// <summary>
        /// Runs once, because it unsubscribes itself at the end.
        /// </summary>
        private void SchedulePanelLoaded(object sender, RoutedEventArgs e)
        {
            ScrollIntoSelectedColumn();

            // 初期表示時は基点は８時
            ScrollViewer scrView = GetChildElement<ScrollViewer>(CalendarList);
            if (scrView != null)
            {
                // An offset of eight hour-heights starts the view at 08:00.
                scrView.ScrollToVerticalOffset(_timeHeight * 8);
            }

            this.Loaded -= SchedulePanelLoaded;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            ScrollViewer scrView = GetChildElement<ScrollViewer>(CalendarList);
            if (scrView == null) return;
            // The first scrollbar found supplies the thickness to subtract; when its Width is
            // unset (NaN), its Height is used instead.
            ScrollBar scrollBar = GetChildElement<ScrollBar>(scrView);
            if (scrollBar == null) return;
            double width = Double.IsNaN(scrollBar.Width) ? scrollBar.Height : scrollBar.Width;

            // The visible area is sized for 11 hours and 7 days; for example, height 600 with a
            // bar of 17 gives (600 - 50 - 17) / 11 ≈ 48.5 per hour, and width 800 gives (800 - 50
            // - 17) / 7 ≈ 104.7 per day.
            _timeHeight = (this.ActualHeight - COLUMN_HEADER_HEIGHT - width) / 11;
            _dateWidh = (this.ActualWidth - ROW_HEADER_WIDTH - width) / 7;
            UpdateRowHeaderLabel();
            UpdateCalendarView();
        }

        // /*****************************************************
        //  * Private Methods
        //  * ***************************************************/

        // TimetableからTable表示用のデータを生成
        private IEnumerable<TimelineViewModel> GetDateDataFromTimetable(Timetable tbl)
        {
            // Without a program manager no items are built, and the panel receives a null
            // ItemsSource.
            if (_programMgr == null) return null;

            List<TimelineViewModel> list = new List<TimelineViewModel>();

            // Each top margin is the gap since the previous timeline's end, so items stack at
            // their start times only when Timelines are in start order. For example, with
            // _timeHeight 40 and serial values start 3600 and end 9000 after prevEnd 0, the margin
            // is 40 and the height 60.
            int prevEnd = 0;
            for (int i = 0; i < tbl.Timelines.Count; i++)
            {
                Timeline tv         = tbl.Timelines[i];  // High cost to retrieve data.
                string programName  = _programMgr.Load(tv.ProgramId).Name; // High cost to retrieve data.
                // ここでハイコストの処理をしてしまうと、パレットの編集時に、名前の変更が反映されなくなるため、ハイコストに陥ってでも呼び出し側に実装する。
                list.Add(new TimelineViewModel()
                {
                    Id      = i,
                    Text    = programName,
                    Height  = (tv.EndTime.ToSerialTime() - tv.StartTime.ToSerialTime()) / 60.0 / 60 * _timeHeight,
                    Margin  = new Thickness(0, (tv.StartTime.ToSerialTime() - prevEnd) / 60.0 / 60 * _timeHeight, 0, 0),
                    Tooltip = string.Format(Properties.Resources.Timetable_Tooltip_Format, programName, tv.StartTime.hours, tv.StartTime.minutes,
                                                                                            tv.EndTime.hours, tv.EndTime.minutes,
                                                                                            tv.IsRepeated ? Properties.Resources.Timeline_Play_Repeat : Properties.Resources.Timeline_Play_Once)
                });
                prevEnd = tv.EndTime.ToSerialTime();
            }

            return list;
        }

        private TimetablePanel GetTimetablePanelById(int id)
        {
            // Walks from row 0 to its cells presenter, to the cell at the column index, to the
            // TimetablePanel inside; the result is null whenever one of these containers has not
            // been generated.
            DataGridRow r = CalendarList.ItemContainerGenerator.ContainerFromIndex(0) as DataGridRow;
            DataGridCellsPresenter p = GetChildElement<DataGridCellsPresenter>(r);
            if (p == null) return null;
            DataGridCell c = p.ItemContainerGenerator.ContainerFromIndex(id) as DataGridCell;
            if (c == null) return null;
            return GetChildElement<TimetablePanel>(c);
        }
        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T; fe
        /// itself is never returned.
        /// </summary>
        private T GetChildElement<T>(FrameworkElement fe) where T : FrameworkElement
        {
            if (fe == null) return null;

            int childrenNum = VisualTreeHelper.GetChildrenCount(fe);
            for (int i = 0; i < childrenNum; i++)
            {
                FrameworkElement childElement = VisualTreeHelper.GetChild(fe, i) as FrameworkElement;
                if (childElement != null)
                {
                    if (childElement is T)
                        return (T)childElement;

                    T ret = GetChildElement<T>(childElement);
                    if (ret != null) return ret;
                }
            }

            return null;
        }

        private Timetable GetTimetableFromIndex(int index)
        {
            return _timetables[index];
        }
        private DateTime GetDateTimeFromTimetableId(int id)
        {
            DateTime ret = new DateTime();

            // An Id of -1 is resolved by the timetable's reference position among the slots; the
            // loop does not stop early, so the last matching slot's day wins.
            if (id == -1)
            {
                for (int i = 0; i < MAX_MONTH_DATE_NUM; i++)
                {
                    if (_timetables[i] == _selectedTimetable)
                    {
                        ret = new DateTime(_displayDate.Year, _displayDate.Month, i + 1);
                    }
                }
            }
            else
            {
                // Otherwise the first OneDay schedule using that timetable id gives the date; with
                // no match, FirstOrDefault returns a default DateTime, which the caller treats as
                // not found.
                ret = (from s in _displayPackage.Schedules
                       where s.TimetableId == id && s.Type == ScheduleTypes.OneDay
                       select new DateTime(s.Year, s.Month, s.Date)).FirstOrDefault();
            }

            return ret;
        }

        private int DaysInMonth(int year, int month)
        {
            return DateTime.DaysInMonth(year, month);
        }
        private FrameworkElement GetColumnHeaderContent(int year,int month,int day)
        {
            DateTime date = new DateTime(year,month,day);

            int repeatWeekScheduleId = 0;
            int repeatOneDayScheduleId = 0;
            if (_displayPackage != null)
            {
                // 現在表示されている月に登録されているDefaultスケジュール
                repeatWeekScheduleId = (from s in _displayPackage.Schedules
                                        where s.Type == ScheduleTypes.Default
                                        select s.TimetableId).FirstOrDefault();

                // 現在表示されている月に登録されているWeekスケジュール
                repeatOneDayScheduleId = (from s in _displayPackage.Schedules
                                          where s.Type == ScheduleTypes.EveryWeek && s.DayOfWeek == date.DayOfWeek
                                          select s.TimetableId).FirstOrDefault();
            }

            string name = string.Empty;
            // The weekday schedule takes precedence over the Default one for the name shown under
            // the date.
            if(repeatOneDayScheduleId != 0)
            {
                name = _timetableMgr.Load(repeatOneDayScheduleId).Name;
            }
            else if (repeatWeekScheduleId != 0)
            {
                name = _timetableMgr.Load(repeatWeekScheduleId).Name;
            }

                var dayOfWeekColor = ((int)date.DayOfWeek == (int)DayOfWeek.Sunday) ? Brushes.Red :
                                    (date.DayOfWeek == DayOfWeek.Saturday) ? Brushes.Blue : Brushes.Black;

            StackPanel dayPanel = new StackPanel() { Orientation = Orientation.Horizontal, Width = 50 };
            dayPanel.Children.Add(new TextBlock()
            {
                Text = day.ToString() + " ",
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 0, 0, 0),
                Foreground = Brushes.Black
            });
            dayPanel.Children.Add(new TextBlock()
            {
                Text = date.ToString("ddd"),
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0),
                Foreground = dayOfWeekColor
            });

            TextBlock scheduleName = new TextBlock()
            {
                Text = name,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Foreground = Brushes.DarkSlateGray
            };

            var container = new StackPanel() { Margin = new Thickness(0), Children = { dayPanel, scheduleName } };
            // The tooltip is prefixed with the full weekday name when a weekday schedule applies
            // and with the daily label otherwise; with no name there is no tooltip.
            string ScheduleType = ( repeatOneDayScheduleId != 0) ? date.ToString("dddd") : Properties.Resources.Schedule_Daily;
            container.ToolTip = (name == string.Empty) ? null : ScheduleType + ":" + name;
            return container;
        }

        // /*****************************************************
        //  * UI Events
        //  * ***************************************************/
        private void CalendarListColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            DataGridColumnHeader column = sender as DataGridColumnHeader;
            if (column != null)
            {
                // A header click selects the single row's cell in that column.
                UpdateCellSelectedState(new DataGridCellInfo(CalendarList.Items[0], column.Column));
            }
        }
        private void CalendarListCellSelected(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            Timetable tbl;
            // The column index doubles as the slot index; when the sender is not a cell, the
            // current timetable is kept.
            if (cell != null)
                tbl = GetTimetableFromIndex(CalendarList.Columns.IndexOf(cell.Column));
            else
                tbl = _selectedTimetable;

            // The checked timeline is dropped when a different day is chosen or when the timetable
            // has no timelines, so SelectedTimeline never points into another table.
            if ((tbl != _selectedTimetable) || (tbl.Timelines.Count == 0))
            {   // 選択中のテーブルが変更された場合は、保存中のタイムライン情報から消す
                // データが更新されていない時は、選択を外さない
                if (_selectedTimelineViewModel != null)
                {
                    _selectedTimelineViewModel.IsChecked = false;
                    _selectedTimelineViewModel = null;
                    SelectedTimeline = null;
                }
            }
            SelectedTimetable = tbl;
        }

        private void TimelineChecked(object sender, RoutedEventArgs e)
        {
            // The timetable is set first, so the timeline index below is resolved against the
            // panel's own day.
            int containerId = AttachedIdExtension.GetId(sender as TimetablePanel);
            SelectedTimetable = GetTimetableFromIndex(containerId);

            RadioButton rb = e.OriginalSource as RadioButton;
            // The RadioButton that raised the event carries the TimelineViewModel whose Id indexes
            // Timelines.
            _selectedTimelineViewModel = rb.DataContext as TimelineViewModel;
            int id = _selectedTimelineViewModel.Id;
            if(_selectedTimetable != null)
            {
                SelectedTimeline = _selectedTimetable.Timelines[id];
            }
        }

        private void CalendarListSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // This keeps one cell always selected: when the selection becomes empty, the display
            // day's cell is reselected.
            if (CalendarList.SelectedCells.Count != 0) return;   // 新規で選択中のCellが追加されたら何もせず返す。
            // 選択モードが「Single」「SingleCell」のときに、クリックを外している部分を再クリックすると選択が１つもない状態になるため、
            // 下記挙動をさせる。
            UpdateCellSelectedState(new DataGridCellInfo(CalendarList.Items[0], CalendarList.Columns[_displayDate.Day - 1]));
        }

        private void CalendarListMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CalendarList.Focus();
        }
    }
}
