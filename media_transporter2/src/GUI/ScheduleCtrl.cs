/*
 * Hosts two tabs: the timetable editor, and a package page whose list, schedule settings and
 * calendar all follow _current, the package selected in the list. Selecting a package loads it
 * from PackageMgr, and UpdatePackageView then sets the calendar, month highlights, status text and
 * Output button from it. SetSchedule_Btn_Click edits _current's schedules, saves them and calls
 * ReloadPackage, which rebuilds the timetable combo box and reloads _current. Leaving the
 * timetable tab or the screen first asks the editor about unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// スケジュール画面です。タイムテーブル編集(TimetableCtrl)と、パッケージの一覧・カレンダー・出力を持ちます。
    /// </summary>
    /// The calendar gives the chosen days (one day), their weekdays (every week) or the whole
    /// package (default) the timetable chosen in the combo box; "None" takes the schedule away.
    public class ScheduleCtrl : PanelBase
    {
        private Project _project;
        /// <summary>
        /// Null when no package is selected, which disables the schedule settings and the calendar;
        /// otherwise it is the copy last loaded from PackageMgr.
        /// </summary>
        private Package _current;
        private TimetableCtrl _timetableCtrl;
        private CommonItemListView _packageList;
        private CalendarControl _calendarControl;
        private CalendarPanel _calendar;
        private Image _packageIcon;

        public ScheduleCtrl(Project project)
        {
            InitializeComponent();

            _project = project;

            // InitializeControls needs both the designer controls and _project, so it runs last.
            InitializeControls();
        }

        private void InitializeControls()
        {
            TimetablePage.Text = Resources.Label_Timetable_List;
            PackagePage.Text = Resources.Schedule_List_Name;
            // Images are added in tab order, so index 0 belongs to the timetable tab and index 1
            // to the package tab.
            TabImages.Images.Add(Resources.TimeTableIcon_140827a);
            TabImages.Images.Add(Resources.ScheduleIcon_140827a);
            TimetablePage.ImageIndex = 0;
            PackagePage.ImageIndex = 1;

            //「タイムテーブル」
            _timetableCtrl = new TimetableCtrl(_project);
            _timetableCtrl.Dock = DockStyle.Fill;
            TimetablePage.Controls.Add(_timetableCtrl);
            // Adding or removing a timetable rebuilds the combo box at once, so the package page
            // offers the current timetables.
            _timetableCtrl.TimetableNumChangeEvent += delegate { UpdateTimetableList(); };

            //「スケジュール設定」
            ScheduleGroup.Text = Resources.Schedule_Setting;
            OneDay_Radio.Text = Resources.Schedule_OneDay;
            Weekly_Radio.Text = Resources.Schedule_Weekly;
            Daily_Radio.Text = Resources.Schedule_Daily_Label;
            Timetable_Label.Text = Resources.Package_Timetable_Name;
            SetSchedule_Btn.Text = Resources.Button_Decide;
            OneDay_Radio.Checked = true;

            //「カレンダー」 the grid fills the panel of the month buttons
            _calendarControl = new CalendarControl();
            panel_Calendar.Controls.Add(_calendarControl);
            _calendar = new CalendarPanel(_project);
            // The day grid is sized to the space CalendarControl offers before it is added, and
            // only then initialized.
            _calendar.Size = _calendarControl.GetPanelSize();
            _calendarControl.AddControl(_calendar);
            _calendar.Initialize();
            // A month button gives only a month and YearOfMonth adds the year, so March clicked in
            // October shows March of next year.
            _calendarControl.PageClicked += (sender, e) => _calendar.SetDispCalendar(YearOfMonth(e.value), e.value);
            // This month is shown first; its button is pressed once the buttons can take a click.
            _calendar.SetDispCalendar(DateTime.Today.Year, DateTime.Today.Month);
            _calendarControl.HandleCreated += delegate { _calendarControl.SelectMonth(DateTime.Today.Month); };

            //「パッケージ一覧」
            _packageIcon = Resources.PackageIcon_140827a;
            _packageList = new CommonItemListView();
            _packageList.ListName = Resources.Package_ListName;
            _packageList.Dock = DockStyle.Fill;
            panel_PackageList.Controls.Add(_packageList);
            _packageList.ItemSelectionChanged += delegate
            {
                var selected = _packageList.SelectedId;
                // An id of 0 or less means no package row is selected, so _current becomes null.
                _current = (selected > 0) ? _project.PackageMgr.Load(selected) : null;
                UpdatePackageView();
            };
            // The list calls back into this control to create, remove and rename packages; Output
            // is its extra button.
            _packageList.SetCallbacks(CreatePackage, RemovePackage, RenamePackage, null);
            _packageList.SetupOptionalButton(Resources.Button_Output, Output_Btn_Click, true);
            _packageList.SetDataSource(_project.PackageMgr);
            // Every row shows the same package icon.
            _packageList.AddIconColumn(delegate(int row)
            {
                return _packageIcon;
            }, 1, _packageIcon.Size.Width);
        }

        /// <summary>
        /// The twelve month buttons show the months from this one on, so a month before the
        /// current one belongs to next year.
        /// </summary>
        private static int YearOfMonth(int month)
        {
            // For example, with this month being October, YearOfMonth(3) gives next year, while
            // YearOfMonth(10) and YearOfMonth(12) give this year.
            var today = DateTime.Today;
            return (month < today.Month) ? today.Year + 1 : today.Year;
        }

        #region called from main control

        public override bool CanEnterPanel()
        {
            // Timetables need a program, so the screen opens only when one exists.
            return _timetableCtrl.CanEnterPanel();
        }

        public override void BeforeEnterPanel()
        {
            // The timetable editor loads its program list first: binding a combo box makes the
            // lists select their first row, and the editor then draws with the program names.
            _timetableCtrl.BeforeEnterPanel();
            // ReloadPackage rebuilds the combo box and reloads the selected package, so changes
            // made elsewhere show on entry.
            ReloadPackage();
        }

        public override bool BeforeLeavePanel()
        {
            // Unsaved timeline edits are asked about first; Cancel keeps the user here.
            if (!_timetableCtrl.BeforeLeavePanel())
                return false;
            return base.BeforeLeavePanel();
        }

        #endregion

        #region package list

        /// <summary>
        /// 新規パッケージを作成します。
        /// </summary>
        private Package CreatePackage()
        {
            // The limit is checked before any save; at the limit a warning is shown and null is
            // returned, so no package is made.
            if (_project.PackageMgr.Count() >= Settings.Default.PackageMaxNum)
            {
                MessageBox.Show(string.Format(Resources.Package_Limit_Format, Settings.Default.PackageMaxNum), Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // Save refuses a name in use, so the default name is tried with 2, 3 and so on.
            var serial = 2;
            var package = new Package { Name = Resources.Package_DefualtName };
            // For example, with the default name and the name with 2 both taken, the third try
            // saves the default name followed by 3.
            while (!_project.PackageMgr.Save(package, _project.TimetableMgr))
            {
                package = new Package { Name = string.Format("{0} {1}", Resources.Package_DefualtName, serial++) };
            }
            return package;
        }

        /// <summary>
        /// パッケージを削除します。機器に割り当て中のパッケージは削除できません。
        /// </summary>
        private bool RemovePackage(int packageId)
        {
            var package = _project.PackageMgr.Load(packageId);
            // A package attached to a device is not asked about: its removal fails and the
            // dialog names the devices.
            if (package.QueryReference() == 0 &&
                DialogResult.Yes != MessageBox.Show(Resources.Package_Delete_Package, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Declining the question keeps the package and reports no removal.
                return false;
            }

            // True is returned only when PackageMgr removed the package; any refusal, with or
            // without the question, ends in the failure dialog.
            if (_project.PackageMgr.Remove(packageId, _project.TimetableMgr))
                return true;

            // The dialog is disposed once it closes, as the using block ends.
            using (var dlg = new DeleteFailureDialog(_project))
            {
                dlg.SetDialogLayout(package);
                dlg.ShowDialog();
            }
            return false;
        }

        /// <summary>
        /// パッケージ名を変更します。
        /// </summary>
        private bool RenamePackage(int packageId, string newName)
        {
            // The message gives both the limit and the typed length, for example a limit of 20 and
            // a 25-character name.
            if (newName.Length > Settings.Default.Common_NameLength)
            {
                MessageBox.Show(string.Format(Resources.Package_Name_Limit_Format, Settings.Default.Common_NameLength, newName.Length), Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A false from Rename is reported as a duplicate name.
            if (!_project.PackageMgr.Rename(packageId, newName))
            {
                MessageBox.Show(Resources.Package_Name_Duplication, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Reloading refreshes _current and the views after the rename.
            ReloadPackage();
            return true;
        }

        /// <summary>
        /// 「出力」ボタン: 選択中のパッケージをフォルダへ出力します。
        /// </summary>
        private void Output_Btn_Click(object sender, EventArgs e)
        {
            // Nothing happens with no package selected, and the button is enabled only for a Ready
            // package.
            if (_current == null)
                return;

            if (DialogResult.Yes != MessageBox.Show(Resources.PackageCtrl_Output_Confirm, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            // The output dialog is modal, and its result is not used here.
            new OutputPackageDialog(_project, _current).ShowDialog();
        }

        #endregion

        #region schedule

        /// <summary>
        /// 「決定」ボタン: 選択中の日付・曜日・既定にコンボボックスのタイムテーブルを設定します。
        /// </summary>
        private void SetSchedule_Btn_Click(object sender, EventArgs e)
        {
            // Without a package or a timetable choice, nothing is set.
            if (_current == null || TimetableCombo.SelectedValue == null)
                return;

            // The id also decides the path below: 0 or less only removes, and any other id assigns
            // that timetable.
            var timetableId = (int)TimetableCombo.SelectedValue;
            // The dates come from the selected calendar cells, and every mode starts from them.
            var dates = _calendar.GetSelectedDate().Select(cell => cell.date).ToList();
            var added = new List<Schedule>();
            List<Schedule> replaced;

            if (OneDay_Radio.Checked)
            {
                // Existing one-day schedules on a chosen date are replaced, and one new schedule
                // is made per date, so choosing the 3rd and the 4th gives two.
                replaced = _current.Schedules.Where(s => s.Type == ScheduleTypes.OneDay && dates.Contains(new DateTime(s.Year, s.Month, s.Date))).ToList();
                foreach (var date in dates)
                    added.Add(new Schedule { Type = ScheduleTypes.OneDay, Year = date.Year, Month = date.Month, Date = date.Day, TimetableId = timetableId });
            }
            else if (Weekly_Radio.Checked)
            {
                // Only the weekdays count: choosing two Mondays and one Tuesday gives one Monday
                // and one Tuesday schedule, replacing the weekly ones for those days.
                var days = dates.Select(date => date.DayOfWeek).Distinct().ToList();
                replaced = _current.Schedules.Where(s => s.Type == ScheduleTypes.EveryWeek && days.Contains(s.DayOfWeek)).ToList();
                foreach (var day in days)
                    added.Add(new Schedule { Type = ScheduleTypes.EveryWeek, DayOfWeek = day, TimetableId = timetableId });
            }
            else
            {
                // Default mode ignores the dates, and all default schedules are replaced by a
                // single one.
                replaced = _current.Schedules.Where(s => s.Type == ScheduleTypes.Default).ToList();
                added.Add(new Schedule { Type = ScheduleTypes.Default, TimetableId = timetableId });
            }

            // "None" (id 0) only takes the schedules away.
            if (timetableId <= 0)
            {
                // With nothing to remove there is no question at all, and answering No also keeps
                // everything.
                if (replaced.Count == 0 ||
                    DialogResult.Yes != MessageBox.Show(Resources.Package_Delete_Timetable, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    return;
                }
                // The new schedules are dropped, so only the removal below happens.
                added.Clear();
            }
            else if (_current.Schedules.Count - replaced.Count + added.Count > Settings.Default.ScheduleMaxNum)
            {
                // The check counts the schedules after the change: 10 schedules with 2 replaced
                // and 3 added give 11, which is refused when ScheduleMaxNum is 10.
                MessageBox.Show(string.Format(Resources.Schedule_Limit_Format, Settings.Default.ScheduleMaxNum), Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The replaced schedules go first and the new ones follow; the package is then saved
            // and read back.
            _current.Schedules.RemoveAll(s => replaced.Contains(s));
            _current.Schedules.AddRange(added);
            _project.PackageMgr.Save(_current, _project.TimetableMgr);
            ReloadPackage();
        }

        /// <summary>
        /// タイムテーブルのコンボボックスを更新します。先頭は「なし」(ID 0)です。
        /// </summary>
        private void UpdateTimetableList()
        {
            // The current choice is kept, because setting DataSource selects the first row.
            var selected = TimetableCombo.SelectedValue;
            var list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Resources.Schedule_None));
            list.AddRange(_project.TimetableMgr.Select(t => new KeyValuePair<int, string>(t.Id, t.Name)));

            // DisplayMember and ValueMember are set before the list is bound, so the names show
            // and SelectedValue gives the id.
            TimetableCombo.DisplayMember = "Value";
            TimetableCombo.ValueMember = "Key";
            TimetableCombo.DataSource = list;
            // A timetable that no longer exists leaves the None row selected.
            if (selected != null && list.Any(item => item.Key == (int)selected))
                TimetableCombo.SelectedValue = selected;
        }

        /// <summary>
        /// 選択中のパッケージを読み直して表示を更新します。
        /// </summary>
        private void ReloadPackage()
        {
            UpdateTimetableList();
            // Reloading by id picks up saved schedules and status changes made elsewhere.
            if (_current != null)
                _current = _project.PackageMgr.Load(_current.Id);
            UpdatePackageView();
        }

        /// <summary>
        /// カレンダー、月ボタン、状態表示、出力ボタンを選択中のパッケージに合わせます。
        /// </summary>
        private void UpdatePackageView()
        {
            bool enable = (_current != null);

            // Enabled is set first, because a disabled calendar shows no selection.
            _calendar.Enabled = enable;
            _calendar.SetCurrentPackage(_current);
            ScheduleGroup.Enabled = enable;
            // The && keeps Status from being read when no package is selected; Output is enabled
            // only for a Ready package.
            _packageList.OptionButtonEnable = enable && _current.Status == ContentRecordStatus.Ready;

            // Months holding a one-day schedule are highlighted.
            _calendarControl.SetDefault(Enumerable.Range(1, 12).ToArray());
            // All months are reset before highlighting, so a month whose last one-day schedule was
            // removed loses its mark.
            if (enable)
            {
                // The year test keeps only dates inside the twelve months the buttons show. With
                // this month being October, next year's March is marked but this year's March is
                // not.
                _calendarControl.SetSPStatus(_current.Schedules
                    .Where(s => s.Type == ScheduleTypes.OneDay && s.Year == YearOfMonth(s.Month))
                    .Select(s => s.Month).ToArray());
            }
            _calendarControl.Refresh();

            Status_Label.Text = Resources.Column_Status + ": " + (enable ? GetStatusText(_current.Status) : Resources.Package_State_None);
        }

        /// <summary>
        /// The status text of a package, as the Schedule screen and PackageRegForm show it.
        /// </summary>
        internal static string GetStatusText(ContentRecordStatus status)
        {
            // Statuses not listed here, and any other value, read as none.
            switch (status)
            {
                case ContentRecordStatus.NotComplete:
                    return Resources.Package_State_NotComplete;
                case ContentRecordStatus.HasError:
                    return Resources.Package_State_Error;
                case ContentRecordStatus.WaitTranscode:
                    return Resources.Package_State_Wait;
                case ContentRecordStatus.Ready:
                    return Resources.Package_State_Ready;
                default:
                    return Resources.Package_State_None;
            }
        }

        #endregion

        #region tab

        /// <summary>
        /// Leaving the timetable tab asks about unsaved edits like leaving the screen does.
        /// </summary>
        private void Tab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            if (e.TabPage == TimetablePage && !_timetableCtrl.BeforeLeavePanel())
                e.Cancel = true;
        }

        /// <summary>
        /// The package tab shows the timetables and package states as they are now.
        /// </summary>
        private void Tab_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == PackagePage)
                ReloadPackage();
        }

        #endregion

        #region designer

        private IContainer components;
        private TabControl Tab;
        private TabPage TimetablePage;
        private TabPage PackagePage;
        private ImageList TabImages;
        private Panel panel_PackageList;
        private Label Status_Label;
        private GroupBox ScheduleGroup;
        private FlowLayoutPanel flow_Schedule;
        private RadioButton OneDay_Radio;
        private RadioButton Weekly_Radio;
        private RadioButton Daily_Radio;
        private Label Timetable_Label;
        private ComboBox TimetableCombo;
        private Button SetSchedule_Btn;
        private Panel panel_Calendar;

        protected override void Dispose(bool disposing)
        {
            // The container owns TabImages, so the images are disposed with the control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            Tab = new TabControl();
            TimetablePage = new TabPage();
            PackagePage = new TabPage();
            TabImages = new ImageList(components);
            panel_PackageList = new Panel();
            Status_Label = new Label();
            ScheduleGroup = new GroupBox();
            flow_Schedule = new FlowLayoutPanel();
            OneDay_Radio = new RadioButton();
            Weekly_Radio = new RadioButton();
            Daily_Radio = new RadioButton();
            Timetable_Label = new Label();
            TimetableCombo = new ComboBox();
            SetSchedule_Btn = new Button();
            panel_Calendar = new Panel();
            Tab.SuspendLayout();
            PackagePage.SuspendLayout();
            ScheduleGroup.SuspendLayout();
            flow_Schedule.SuspendLayout();
            SuspendLayout();

            // Tab
            Tab.Controls.Add(TimetablePage);
            Tab.Controls.Add(PackagePage);
            Tab.Dock = DockStyle.Fill;
            Tab.ImageList = TabImages;
            Tab.Name = "Tab";
            Tab.Deselecting += Tab_Deselecting;
            Tab.Selected += Tab_Selected;

            // TimetablePage: sized here, since Mono sizes a page only once the tab control is shown,
            // and the anchored timetable editor docked in it would not recover from a small page.
            TimetablePage.Location = new Point(4, 26);
            TimetablePage.Name = "TimetablePage";
            TimetablePage.Size = new Size(1012, 574);
            TimetablePage.UseVisualStyleBackColor = true;

            // PackagePage: the list on the left, the schedule settings and the calendar beside it
            PackagePage.Controls.Add(panel_Calendar);
            PackagePage.Controls.Add(ScheduleGroup);
            PackagePage.Controls.Add(Status_Label);
            PackagePage.Controls.Add(panel_PackageList);
            PackagePage.Location = new Point(4, 26);
            PackagePage.Name = "PackagePage";
            PackagePage.Padding = new Padding(3);
            PackagePage.Size = new Size(1012, 574);
            PackagePage.UseVisualStyleBackColor = true;

            // panel_PackageList
            panel_PackageList.Dock = DockStyle.Left;
            panel_PackageList.Name = "panel_PackageList";
            panel_PackageList.Padding = new Padding(0, 0, 6, 0);
            panel_PackageList.Width = 240;

            // Status_Label
            Status_Label.Dock = DockStyle.Top;
            Status_Label.Height = 24;
            Status_Label.Name = "Status_Label";
            Status_Label.TextAlign = ContentAlignment.MiddleLeft;

            // ScheduleGroup
            ScheduleGroup.Controls.Add(flow_Schedule);
            ScheduleGroup.Dock = DockStyle.Top;
            ScheduleGroup.Height = 56;
            ScheduleGroup.Name = "ScheduleGroup";

            // flow_Schedule
            flow_Schedule.Controls.Add(OneDay_Radio);
            flow_Schedule.Controls.Add(Weekly_Radio);
            flow_Schedule.Controls.Add(Daily_Radio);
            flow_Schedule.Controls.Add(Timetable_Label);
            flow_Schedule.Controls.Add(TimetableCombo);
            flow_Schedule.Controls.Add(SetSchedule_Btn);
            flow_Schedule.Dock = DockStyle.Fill;
            flow_Schedule.Name = "flow_Schedule";
            flow_Schedule.WrapContents = false;

            // OneDay_Radio, Weekly_Radio, Daily_Radio
            foreach (var radio in new[] { OneDay_Radio, Weekly_Radio, Daily_Radio })
            {
                radio.AutoSize = true;
                radio.Margin = new Padding(3, 6, 3, 0);
            }
            OneDay_Radio.Name = "OneDay_Radio";
            Weekly_Radio.Name = "Weekly_Radio";
            Daily_Radio.Name = "Daily_Radio";

            // Timetable_Label
            Timetable_Label.AutoSize = true;
            Timetable_Label.Margin = new Padding(20, 8, 3, 0);
            Timetable_Label.Name = "Timetable_Label";

            // TimetableCombo
            TimetableCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            TimetableCombo.Name = "TimetableCombo";
            TimetableCombo.Width = 200;

            // SetSchedule_Btn
            SetSchedule_Btn.AutoSize = true;
            SetSchedule_Btn.Name = "SetSchedule_Btn";
            SetSchedule_Btn.UseVisualStyleBackColor = true;
            SetSchedule_Btn.Click += SetSchedule_Btn_Click;

            // panel_Calendar
            panel_Calendar.AutoScroll = true;
            panel_Calendar.Dock = DockStyle.Fill;
            panel_Calendar.Name = "panel_Calendar";

            // ScheduleCtrl
            Controls.Add(Tab);
            Name = "ScheduleCtrl";
            Size = new Size(1020, 604);
            Tab.ResumeLayout(false);
            PackagePage.ResumeLayout(false);
            flow_Schedule.ResumeLayout(false);
            flow_Schedule.PerformLayout();
            ScheduleGroup.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
