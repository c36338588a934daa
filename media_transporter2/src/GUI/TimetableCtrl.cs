/*
 * Provides the screen for editing a project's timetables, each made of timelines that assign a
 * program to a span of the day. A CommonItemListView bound to the project's TimetableMgr creates,
 * renames, removes and selects timetables, and selecting one loads it into _current. Add, replace
 * and delete change _current.Timelines in memory, where AppendTimeline keeps the list ordered by
 * start time. Changes reach the manager only through SaveTimetable, called by the Save button or
 * by the save prompt shown before another timetable is selected or the panel is left. _iSelected
 * is the selected timeline's index, or -1, and the drawing, the input controls and the scrolling
 * all read it, so handlers that change it redraw first and then refresh the inputs.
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
   /// タイムテーブル編集画面の機能を実装したパネルクラスです。
   /// </summary>
   /// 日付情報を持った各日のタイムライン情報をまとめて１つのタイムテーブルを作成し、タイムテーブルを編集する機能を
   /// 提供する画面クラスです。パネル自体は１つのテキストボックスを含めたシンプルな構成となっています。
   /// <para>
   /// タイムテーブルを編集する機能のみを持ちます。また、編集した内容はProjectクラスにある配信情報クラスにセット
   /// され、メインのデータストラクチャへ格納されます。
   /// </para>
   /// <para>TimetableCtrlクラスは２つのプロパティを持ちます。</para>
   /// <para>プロパティ _project  Projectクラス（現在、開いているプロジェクト情報）</para>
   /// <para>プロパティ _current  Timetableクラス（現在、編集中のタイムテーブル情報）</para>
   /// <para>コンストラクタでProjectクラスからオブジェクトを受け取ります。Timetable情報は生成直後には作られませんが、パネルに
   /// 対するメソッドによってProjectクラスがもつタイムテーブル情報より取得します。
   /// </para>
   public class TimetableCtrl : PanelBase
   {
      /// <summary>
      /// Supplies TimetableMgr, ProgramMgr and LayoutImageMgr. It is set once in the constructor
      /// and must be set before InitializeControls binds the list view.
      /// </summary>
      private Project _project;
      /// <summary>
      /// The timetable being edited, or null when none is selected. Its Timelines list is edited in
      /// place and is not persisted until SaveTimetable runs.
      /// </summary>
      private Timetable _current;
      /// <summary>
      /// A snapshot of the project's programs, rebuilt by UpdateProgramList each time the panel is
      /// entered. It feeds the combo box and the name and layout lookups by program id.
      /// </summary>
      private IList<ContentsProgram> _listProgram;
      private CommonItemListView _commonView;
      /// <summary>
      /// Index into _current.Timelines of the selected timeline, or -1 for none. UpdateView resets
      /// it to -1.
      /// </summary>
      private int _iSelected;
      /// <summary>
      /// Pixel height of one hour row. The timeline picture is 24 rows tall.
      /// </summary>
      private int iLineHeight = 30;
      /// <summary>
      /// Pixel width of one hour row, replaced by the picture box width when that width changes.
      /// Minute positions use minutes * (iLineWidth / 60) in integer arithmetic, so a width of 600
      /// gives 10 px per minute and a width of 650 also gives 10, leaving 50 px unused.
      /// </summary>
      private int iLineWidth = 600;

      private ToolTip _tooltip;
      /// <summary>
      /// Index of the timeline whose tooltip is currently set, or -1. Mouse moves reset the tooltip
      /// text only when this index changes.
      /// </summary>
      private int _indexToolTip = -1;

      /// <summary>
      /// Set while ModifyInputTimelineControls writes the spinners, so that
      /// numericCtrl_ValueChanged ignores those programmatic changes.
      /// </summary>
      private bool _stopChangeEvent;
      private Image _tableIcon;

      /// <summary>
      /// タイムテーブル数が増減したときに発生します。
      /// </summary>
      public event EventHandler TimetableNumChangeEvent;

      /// <summary>
      /// コンストラクタです。
      /// </summary>
      /// <param name="project">編集対象のプロジェクトクラスオブジェクト</param>
      /// インスタンス生成時にProjectオブジェクトを受取ります。
      public TimetableCtrl(Project project)
      {
         // The designer controls must exist before InitializeControls configures them. _project
         // must be assigned between the two calls because InitializeControls binds the list view
         // to it.
         InitializeComponent();

         _project = project;

         InitializeControls();
      }

      /// <summary>
      /// タイムライン情報を入力するコントロールたちの一部の有効状態制御を行います。
      /// </summary>
      /// <param name="bEnable">falseで入力を停止、trueで許可します。</param>
      private void EnableTimelineControls(bool bEnable)
      {
         comboBox_ProgramList.Enabled = bEnable;
         StartHour_Spinner.Enabled = bEnable;
         StartMinute_Spinner.Enabled = bEnable;
         EndHour_Spinner.Enabled = bEnable;
         EndMinute_Spinner.Enabled = bEnable;
         ProgramList_Label.Enabled = bEnable;
         label_timelineStart.Enabled = bEnable;
         label_timelineEnd.Enabled = bEnable;
         label_hourStart.Enabled = bEnable;
         label_minStart.Enabled = bEnable;
         label_hourEnd.Enabled = bEnable;
         label_minEnd.Enabled = bEnable;
         // The add button additionally requires the current inputs to pass CheckTimelineValidity,
         // so enabling the group does not by itself enable adding.
         button_addTimeline.Enabled = bEnable && CheckTimelineValidity();
      }

      /// <summary>
      /// 初期化処理を行います。
      /// </summary>
      private void InitializeControls()
      {
         _tableIcon = Resources.TimeTableIcon_140827a;
         ProgramList_Label.Text = Resources.Timetable_Program_List;
         label_timelineStart.Text = Resources.Timetable_StartTime_Label;
         label_timelineEnd.Text = Resources.Timetable_EndTime_Label;
         button_addTimeline.Text = Resources.Button_Add;
         Save_Btn.Text = Resources.Button_Save;
         TimelineEntry_Btn.Text = Resources.Button_Update;
         TimelineDelete_Btn.Text = Resources.Button_Delete1;

         // Nothing is selected at start, so the edit, delete, add and save actions all begin
         // disabled.
         TimelineDelete_Btn.Enabled = false;
         TimelineEntry_Btn.Enabled = false;

         button_addTimeline.Enabled = false;
         Save_Btn.Enabled = false;

         this.EnableTimelineControls(false);

         // Sizes the picture box to 24 hour rows. This fires the SizeChanged handler only if the
         // size actually differs, and that handler is attached further below.
         pictureBox_Timeline.Size = new Size(iLineWidth, iLineHeight * 24);

         //タイムライン時間軸表示
         for (int i = 0; i < 24; i++)
         {
            Label label = new Label();
            // Hour labels "00:00" through "23:00" are placed 10 px below each row's top edge.
            label.Text = string.Format("{0:D2}:00", i);
            label.Location = new Point(20, 10 + i * iLineHeight);
            label.Size = new Size(100, 17);
            panel_Timeline.Controls.Add(label);
         }

         //タイムテーブル時間軸表示
         int cellIntervalWidth = pictureBox_Timeline.Size.Width / 6;
         // Seven header labels reading 00 through 60 mark every ten minutes across one hour row.
         // For example, a width of 600 gives a spacing of 100 px, so the labels sit at x = 60,
         // 160, ..., 660, covering both ends of the row.
         for (int i = 0; i <= 6; i++)
         {
            Label label = new Label();
            label.Text = string.Format("{0:D2}", 10 * i);
            label.Location = new Point(60 + i * cellIntervalWidth, 35);
            label.Size = new Size(32, 17);
            panel_Timetable.Controls.Add(label);
         }

         //タイムライン解像度の設定（pictureBox_Timelineのサイズが変わった場合呼ばれる）
         pictureBox_Timeline.SizeChanged += delegate
         {
            // Keeps the minute scale stretched to the current picture width, then redraws the bars
            // and the layout preview at that scale.
            iLineWidth = pictureBox_Timeline.Size.Width;
            drawTimeline();
            ModifyInputTimelineControls();
         };

         //「タイムテーブル一覧」
         _commonView = new CommonItemListView();
         _commonView.ListName = Resources.Label_Timetable_List;
         panel_Tiletable.Controls.Add(_commonView);
         _commonView.Size = panel_Tiletable.Size;
         // The list view reads its rows from TimetableMgr. The callbacks route create, remove and
         // rename through this class, and CanTimetableChange runs the unsaved-changes prompt.
         _commonView.SetDataSource(_project.TimetableMgr);
         _commonView.SetCallbacks(CreateTimetable, RemoveTimetable, RenameTimetable, CanTimetableChange);
         // The icon callback returns the same image for every row.
         _commonView.AddIconColumn(delegate(int row)
         {
            return _tableIcon;
         }, 1, _tableIcon.Size.Width);

         _commonView.ItemSelectionChanged += delegate
         {
            // _current is cleared first, so an id of zero or less leaves nothing loaded. In that
            // case the input group is not re-enabled, but UpdateView still clears the picture and
            // the input buttons.
            _current = null;
            var selected = _commonView.SelectedId;
            if (selected > 0)
            {
               // Replaces _current with what the manager loads for the chosen id. The selection
               // and the scroll position are then reset by UpdateView.
               _current = _project.TimetableMgr.Load(selected);

               EnableTimelineControls(true);
            }
            UpdateView();
         };

         //Tooltipの設定
         _tooltip = new ToolTip();
         // Delays are in milliseconds: the tooltip shows after 1 s, reappears after 2 s and hides
         // after 5 s.
         _tooltip.InitialDelay = 1000;
         _tooltip.ReshowDelay = 2000;
         _tooltip.AutoPopDelay = 5000;
         _tooltip.ShowAlways = true;

         //数値入力コントロール
         StartHour_Spinner.TextChanged += numericCtrl_TextChanged;
         StartMinute_Spinner.TextChanged += numericCtrl_TextChanged;
         EndHour_Spinner.TextChanged += numericCtrl_TextChanged;
         EndMinute_Spinner.TextChanged += numericCtrl_TextChanged;
      }

      /// <summary>
      /// 新規タイムテーブル情報を作成し、編集状態へ変更を行います。
      /// </summary>
      /// <returns></returns>
      private Timetable CreateTimetable()
      {
         // Refuses to create a timetable once the manager already holds TimetableMaxNum of them.
         // Returning null tells the list view that nothing was created.
         if (_project.TimetableMgr.Count() >= Settings.Default.TimetableMaxNum)
         {
            MessageBox.Show(string.Format(Resources.Timetable_Limit_Format, Settings.Default.TimetableMaxNum), Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
         }

         var name = Resources.Timetable_Default_Name;
         // The first attempt uses the default name alone. Each time Save returns false, the next
         // attempt uses the default name followed by 2, then 3, and so on.
         var serial = 2;

         _current = new Timetable
         {
            Name = name,
         };

         while (!_project.TimetableMgr.Save(_current, _project.ProgramMgr)) // 作成したタイムテーブルをデータベースに保存します
         {
            name = string.Format("{0} {1}", Resources.Timetable_Default_Name, serial++);
            _current = new Timetable
            {
               Name = name,
            };
         }
         // Reloads the saved timetable by the id the save assigned, so that _current carries the
         // fields the manager filled in.
         _current = _project.TimetableMgr.Load(_current.Id); //id等の設定もれを取得
         // A new timetable starts with an empty timeline list, so the add logic can index into it.
         _current.Timelines = new List<Timeline>();
         EnableTimelineControls(true);
         UpdateView();
         TimatableNumChange();
         return _current;
      }

      /// <summary>
      /// 編集状態を元に戻します。
      /// </summary>
      private void ModifyInputTimelineControls()
      {
         // With no timetable loaded, only the edit and delete buttons are touched, and the
         // spinners keep their text.
         if (_current == null)
         {
            TimelineDelete_Btn.Enabled = false;
            TimelineEntry_Btn.Enabled = false;
            return;
         }

         if (-1 != _iSelected) //存在するタイムラインが選択されているとき
         {
            var StartTime = _current.Timelines[_iSelected].StartTime;
            var EndTime = _current.Timelines[_iSelected].EndTime;

            // The guard keeps numericCtrl_ValueChanged from reacting to these writes. The
            // "{0:D02}" format pads to two digits, so 5 becomes "05".
            _stopChangeEvent = true;
            comboBox_ProgramList.SelectedValue = _current.Timelines[_iSelected].ProgramId;
            StartHour_Spinner.Text = String.Format("{0:D02}", StartTime.hours);
            StartMinute_Spinner.Text = String.Format("{0:D02}", StartTime.minutes);
            EndHour_Spinner.Text = String.Format("{0:D02}", EndTime.hours);
            EndMinute_Spinner.Text = String.Format("{0:D02}", EndTime.minutes);

            // An end hour of 24 means the end of the day, so the minute spinner is locked there.
            EndMinute_Spinner.Enabled = (EndHour_Spinner.Value != 24);

            _stopChangeEvent = false;

            button_addTimeline.Enabled = true;
            TimelineDelete_Btn.Enabled = true;
            TimelineEntry_Btn.Enabled = true;

            // Shows the layout image of the selected timeline's program.
            UpdateLayoutInfoFromId(_current.Timelines[_iSelected].ProgramId);
         }
         else //存在するタイムラインが選択されていないとき
         {
            // Writing zeros makes the span 0, which CheckTimelineValidity rejects, so the
            // text-change handlers keep the add button disabled.
            StartHour_Spinner.Text = "00";
            StartMinute_Spinner.Text = "00";
            EndHour_Spinner.Text = "00";
            EndMinute_Spinner.Text = "00";

            button_addTimeline.Enabled = false;
            TimelineDelete_Btn.Enabled = false;
            TimelineEntry_Btn.Enabled = false;

            // An id of -1 makes UpdateLayoutInfoFromId draw the "Layout" placeholder.
            UpdateLayoutInfoFromId(-1);
         }
      }

      /// <summary>
      /// プログラムリストコンボボックスの更新を行います。
      /// </summary>
      private void UpdateProgramList()
      {
         // Rebuilds the list from the manager on every call, so programs added on other panels
         // appear here. DisplayMember and ValueMember are set before DataSource so the new source
         // binds with them.
         _listProgram = new BindingList<ContentsProgram>(_project.ProgramMgr.ToList());
         comboBox_ProgramList.DisplayMember = "NAME";
         comboBox_ProgramList.ValueMember = "ID";
         comboBox_ProgramList.DataSource = _listProgram;
      }

      /// <summary>
      /// 表示情報を更新します。
      /// </summary>
      private void UpdateView()
      {
         // Clears the selection before drawing, so no bar is highlighted and the inputs return to
         // the unselected state.
         _iSelected = -1;
         drawTimeline();
         ModifyInputTimelineControls();
         panel_Timeline.AutoScrollPosition = new Point(0, 0); //一番上までスクロール
      }

      /// <summary>
      /// 入力時間が重なった場合にStart/Endの片方の時間を調整する。
      /// startFixed(true):StartTimeの値を0で固定、startFixed(false):EndTimeの値を0で固定
      /// </summary>
      /// <param name="startFixed">調整する時間：true(開始時間)、false(終了時間)</param>
      private void AdjustTime(bool startFixed)
      {
         // If the entered span is below 60 serial units, one end is copied onto the other. For
         // example, start 10:30 and end 10:00 with startFixed true sets the end to 10:30. The
         // resulting span of 0 still fails CheckTimelineValidity.
         var StartTime = new Time(decimal.ToInt32(StartHour_Spinner.Value), decimal.ToInt32(StartMinute_Spinner.Value));
         var EndTime = new Time(decimal.ToInt32(EndHour_Spinner.Value), decimal.ToInt32(EndMinute_Spinner.Value));

         if (EndTime.ToSerialTime() - StartTime.ToSerialTime() < 60)
         {
            if (startFixed)
            {
               EndHour_Spinner.Value = StartHour_Spinner.Value;
               EndMinute_Spinner.Value = StartMinute_Spinner.Value;
            }
            else
            {
               StartHour_Spinner.Value = EndHour_Spinner.Value;
               StartMinute_Spinner.Value = EndMinute_Spinner.Value;
            }
         }
      }

      #region called from main control

      /// <summary>
      /// パネルから外れる時に呼ばれる処理
      /// </summary>
      /// <returns></returns>
      public override bool BeforeLeavePanel()
      {
         // Returns false when the user cancels the save prompt or the save fails, which keeps the
         // panel open.
         return CanTimetableChange();
      }

      /// <summary>
      /// パネルに入る時に呼ばれる処理
      /// </summary>
      public override void BeforeEnterPanel()
      {
         // The program list is refreshed before drawing, because bar labels and the layout preview
         // look up programs in _listProgram.
         UpdateProgramList();
         UpdateView();
      }


      /// <summary>
      /// Entry is allowed only when the project has at least one program, because a timeline must
      /// reference a program.
      /// </summary>
      public override bool CanEnterPanel()
      {
         //存在するプログラムの数が0の場合はタイムテーブルを作成できないのでfalse
         if (_project.ProgramMgr.Count() > 0)
            return true;
         else
            return false;
      }


      /// <summary>
      /// タイムテーブル数が増減したタイミングでイベントを発生させます。
      /// </summary>
      private void TimatableNumChange()
      {
         // The null check avoids invoking the event when nothing is subscribed.
         if (TimetableNumChangeEvent != null)
            TimetableNumChangeEvent(this, new EventArgs());

         return;
      }
      #endregion

      #region event handler

      /// <summary>
      /// タイムテーブルが削除されるときに呼ばれる
      /// </summary>
      /// <param name="timetableId"></param>
      /// <returns></returns>
      private bool RemoveTimetable(int timetableId)
      {
         var tt = _project.TimetableMgr.Load(timetableId);
         // The confirmation is asked only when QueryReference returns 0. Otherwise removal is
         // attempted directly, and a refusal by the manager is explained by DeleteFailureDialog,
         // which is laid out for this timetable.
         if (tt.QueryReference() == 0 &&
            DialogResult.Yes != MessageBox.Show(Resources.Timetable_Delete_Timetable, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
         {
            return false;
         }

         //Timetableの削除を行う
         if (_project.TimetableMgr.Remove(timetableId, _project.ProgramMgr))
         {//削除成功
            // After a successful removal no edit is pending, so the editing flag and the Save
            // button are cleared, and listeners are told that the count changed.
            _commonView.ItemEditing = false;
            Save_Btn.Enabled = false;
            TimatableNumChange();
            return true;
         }
         else
         {//削除失敗
            var cds = new DeleteFailureDialog(_project);
            cds.SetDialogLayout(tt);
            cds.ShowDialog();
            return false;
         }
      }

      /// <summary>
      /// タイムテーブル名称が変更されるときに呼ばれる
      /// </summary>
      /// <param name="timetableId"></param>
      /// <param name="newName"></param>
      /// <returns></returns>
      private bool RenameTimetable(int timetableId, string newName)
      {
         // The error message receives both the configured maximum length and the length that was
         // entered.
         if (newName.Length > Settings.Default.Common_NameLength)
         {
            MessageBox.Show(string.Format(Resources.Timetable_Name_Limit_Format, Settings.Default.Common_NameLength, newName.Length), Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
         }

         var result = _project.TimetableMgr.Rename(timetableId, newName);

         // A false result from Rename is reported to the user as a duplicate name.
         if (!result)
         {
            MessageBox.Show(Resources.Timetable_Name_Duplication, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return result;
         }

         // When the renamed timetable is the one being edited, it is reloaded so that _current
         // carries the new name.
         if (result && _current.Id == timetableId)
            //現在編集中のものだったら更新
            _current = _project.TimetableMgr.Load(timetableId);

         return result;
      }

      /// <summary>
      /// データベースの保存確認を行います。
      /// </summary>
      /// <returns>
      /// true：編集中のタイムテーブル情報を保存、キャンセル動作のとき
      /// false：タイムライン情報の保存失敗時
      /// </returns>
      private bool SaveConfirm()
      {
         bool result = true;

         // With no pending edits there is nothing to confirm, so the change proceeds.
         if (!_commonView.ItemEditing)
            return result;

         var dlg = new Dialog_SaveConfirm(Resources.Package_SaveConfirmMsg);
         var dr = dlg.ShowDialog();
         // The dialog is disposed right after its result is read, before any saving or reloading
         // happens.
         dlg.Dispose();
         switch (dr)
         {
            case DialogResult.Yes:
               // Yes saves, and a failed save blocks the change so that the edits are not lost.
               if (!SaveTimetable())
                  result = false;
               break;
            case DialogResult.No://保存せずに読み直す
               // No discards the edits by reloading the list view's selected timetable and
               // clearing the editing state.
               _current = _project.TimetableMgr.Load(_commonView.SelectedId);
               _commonView.ItemEditing = false;
               Save_Btn.Enabled = false;
               break;
            case DialogResult.Cancel://抜けない
               // Cancel blocks the change. Any other dialog result leaves the result true.
               result = false;
               break;
         }
         return result;
      }

      /// <summary>
      /// 編集中の情報を確認した結果、情報を保存する事を許可するか。
      /// </summary>
      /// <returns>
      /// true：保存、キャンセル動作のとき
      /// false：タイムライン情報の保存失敗時
      /// </returns>
      private bool CanTimetableChange()
      {
         if (!SaveConfirm())
            return false;

         return true;
      }

      /// <summary>
      /// 編集中のタイムテーブル情報を保存処理。
      /// </summary>
      /// <returns>
      /// true：保存成功時
      /// false：保存失敗時
      /// </returns>
      private bool SaveTimetable()
      {
         // The save counts as failed if the manager's Save returns false or if the project's
         // IsSaveFailed flag is set afterwards. Only after both checks pass are the editing flag
         // and the Save button cleared.
         if (!_project.TimetableMgr.Save(_current, _project.ProgramMgr))
            return false;
         if (_project.IsSaveFailed)
            return false;
         _commonView.ItemEditing = false;
         Save_Btn.Enabled = false;
         return true;
      }
      #endregion

      #region testMethod
      /// <summary>
      /// 今までのタイムラインに重なっていた部分をなくす。
      /// </summary>
      /// <param name="StartTime">開始時間</param>
      /// <param name="EndTime">終了時間</param>
      private void MoveTimelineIfExists(Time StartTime, Time EndTime)
      {
         // Clears room for a new span [StartTime, EndTime] by changing the existing timelines. The
         // comparisons are strict, so a timeline that only touches the new span at a boundary is
         // left alone.
         if (_current == null)
         {
            return;
         }

         Timeline newTimeline = null;

         for (int i = 0; i < _current.Timelines.Count; i++)
         {
            if (StartTime.ToSerialTime() <= _current.Timelines[i].StartTime.ToSerialTime() &&
               EndTime.ToSerialTime() >= _current.Timelines[i].EndTime.ToSerialTime())
            {
               // A timeline lying completely inside the new span is removed, and i is decremented
               // so that the element shifted into slot i is still examined.
               _current.Timelines.RemoveAt(i);
               i--;
            }
            else if (StartTime.ToSerialTime() > _current.Timelines[i].StartTime.ToSerialTime() &&
                       EndTime.ToSerialTime() < _current.Timelines[i].EndTime.ToSerialTime())
            {
               // When the new span lies strictly inside a timeline, that timeline is split. For
               // example, existing 10:00–14:00 with new 11:00–12:00 leaves 10:00–11:00 in place
               // and a clone running 12:00–14:00.
               newTimeline = (Timeline)_current.Timelines[i].Clone();
               newTimeline.StartTime = EndTime;
               _current.Timelines[i].EndTime = StartTime;
            }
            else
            {
               // For a partial overlap, the existing timeline's end is cut back to the new start,
               // or its start is pushed forward to the new end.
               if (StartTime.ToSerialTime() > _current.Timelines[i].StartTime.ToSerialTime() &&
                    StartTime.ToSerialTime() < _current.Timelines[i].EndTime.ToSerialTime())
               {
                  _current.Timelines[i].EndTime = StartTime;
               }
               if (EndTime.ToSerialTime() > _current.Timelines[i].StartTime.ToSerialTime() &&
                    EndTime.ToSerialTime() < _current.Timelines[i].EndTime.ToSerialTime())
               {
                  _current.Timelines[i].StartTime = EndTime;
               }
            }
         }

         if (newTimeline != null)
         {
            // The split-off clone is inserted after the loop, so the loop never walks over it, and
            // AppendTimeline keeps the list ordered.
            AppendTimeline(newTimeline);
         }
      }

      /// <summary>
      /// 日跨りにまたがるタイムライン線を複数表示します。
      /// </summary>
      /// <param name="StartTime">開始時間</param>
      /// <param name="EndTime">終了時間</param>
      private List<Rectangle> GetDrawRectangles(Time StartTime, Time EndTime)
      {
         List<Rectangle> rectList = new List<Rectangle>();
         // Splits a span into one rectangle per hour row. With a width of 600, the span
         // 10:30–12:15 gives startX 300 and endX 150, which produces (300,300,300,30),
         // (0,330,600,30) and (0,360,150,30).
         int startX = StartTime.minutes * (iLineWidth / 60);
         int endX = EndTime.minutes * (iLineWidth / 60);

         int i;
         for (i = StartTime.hours; i < EndTime.hours; i++)
         {
            rectList.Add(new Rectangle(startX, i * iLineHeight, iLineWidth - startX, iLineHeight));
            startX = 0;
         }
         // A span ending exactly on the hour adds no final partial row. A span within a single
         // hour skips the loop and yields one rectangle from startX to endX.
         if (EndTime.minutes != 0)
         {
            rectList.Add(new Rectangle(startX, i * iLineHeight, endX - startX, iLineHeight));
         }

         return rectList;
      }

      /// <summary>
      /// タイムライン情報を格納します。
      /// </summary>
      /// <param name="tv">格納対象のタイムライン</param>
      /// <returns>int：格納したタイムラインのインデックス番号</returns>
      private int AppendTimeline(Timeline tv)
      {
         if (_current == null)
         {
            return -1;
         }

         bool found = false;
         int i = 0;

         // Inserts before the first timeline whose start is later, so the list stays ordered by
         // start, and an equal start goes after the existing entries.
         for (; i < _current.Timelines.Count(); i++)
         {
            if (_current.Timelines[i].StartTime.ToSerialTime() > tv.StartTime.ToSerialTime())
            {
               _current.Timelines.Insert(i, tv);
               found = true;
               break;
            }
         }
         if (!found)
         {
            _current.Timelines.Add(tv);
         }

         // When no later start is found, i equals the count before the Add, which is the new
         // element's index.
         return i;
      }

      /// <summary>
      /// タイムラインを検証してタイムテーブルに追加
      /// </summary>
      /// <returns>int：追加したタイムラインのインデックス番号</returns>
      private int AppendTimelineByInput()
      {
         var timeline = new Timeline();
         // The spinner text is parsed directly. The add and edit buttons are enabled only when
         // CheckTimelineValidity's TryParse calls have succeeded.
         timeline.StartTime = new Time(int.Parse(StartHour_Spinner.Text), int.Parse(StartMinute_Spinner.Text));
         timeline.EndTime = new Time(int.Parse(EndHour_Spinner.Text), int.Parse(EndMinute_Spinner.Text));
         // SelectedValue is the program's id, because the combo box's ValueMember is "ID".
         timeline.ProgramId = (int)comboBox_ProgramList.SelectedValue;

         // The overlap and limit check, which may prompt the user, runs before any existing
         // timeline is changed, so a refusal leaves the list untouched.
         if (!CheckDuplicationTimeline(timeline.StartTime, timeline.EndTime))
            return -1;

         MoveTimelineIfExists(timeline.StartTime, timeline.EndTime);

         return AppendTimeline(timeline);
      }

      /// <summary>
      /// タイムラインの重複確認を行い、必要に応じて上書きを確認します
      /// </summary>
      /// <param name="StartTime">追加するタイムラインの開始時間</param>
      /// <param name="EndTime">追加するタイムラインの終了時間</param>
      /// <returns>false：重複があったが、上書き操作をしない場合 / バッティング操作で、最終的に足りない場合</returns>
      private bool CheckDuplicationTimeline(Time StartTime, Time EndTime)
      {
         if (null == _current)
            return false;

         // isFull starts true once the list already holds TimelineMaxNum entries. It is cleared
         // when an examined timeline would be fully covered and therefore removed, freeing a slot.
         bool isFull = _current.Timelines.Count() >= Settings.Default.TimelineMaxNum;
         for (int i = 0; i < _current.Timelines.Count; i++)
         {
            // A new span strictly inside an existing timeline splits it into two and adds the new
            // one, a net gain of two. The split is refused once the count is at least
            // TimelineMaxNum - 1.
            if (StartTime.ToSerialTime() > _current.Timelines[i].StartTime.ToSerialTime() &&
                 EndTime.ToSerialTime() < _current.Timelines[i].EndTime.ToSerialTime() &&
                 _current.Timelines.Count >= Settings.Default.TimelineMaxNum - 1) //前者は新規タイムラインが_listTimelineの任意のタイムライン情報の間に設定された場合。後者は設定可能タイムライン数の最後の数まで作成可能かどうか
            {
               MessageBox.Show(string.Format(Resources.Timetable_Timeline_Limit_Format, Settings.Default.TimelineMaxNum), Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               return false;
            }

            if (StartTime.ToSerialTime() <= _current.Timelines[i].StartTime.ToSerialTime() &&
               EndTime.ToSerialTime() >= _current.Timelines[i].EndTime.ToSerialTime())
            {
               isFull = false;
            }

            // Returns at the first overlapping timeline: Yes allows the overwrite and No rejects
            // the add. Only the timelines examined up to this point can have cleared isFull.
            if (!isFull
                  && ((StartTime.ToSerialTime() >= _current.Timelines[i].StartTime.ToSerialTime() &&
                        StartTime.ToSerialTime() < _current.Timelines[i].EndTime.ToSerialTime()) ||
                     (EndTime.ToSerialTime() > _current.Timelines[i].StartTime.ToSerialTime() &&
                        EndTime.ToSerialTime() <= _current.Timelines[i].EndTime.ToSerialTime()) ||
                     (StartTime.ToSerialTime() <= _current.Timelines[i].StartTime.ToSerialTime() &&
                        EndTime.ToSerialTime() >= _current.Timelines[i].EndTime.ToSerialTime())))
            {
               if (DialogResult.Yes == MessageBox.Show(Resources.Timetable_Duplication, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
               {
                  return true;
               }
               else
               {
                  return false;
               }
            }
         }

         // Reached when nothing overlapped. The add is then rejected only if the list is still
         // full.
         if (isFull)
         {
            MessageBox.Show(string.Format(Resources.Timetable_Timeline_Limit_Format, Settings.Default.TimelineMaxNum), Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
         }

         return true;
      }

      /// <summary>
      /// タイムライン情報の有効検査を行います。
      /// </summary>
      /// <returns></returns>
      private bool CheckTimelineValidity()
      {
         // Requires a loaded timetable, four parseable spinner texts, a selected program, and an
         // end at least 60 serial units after the start, so 10:00–10:00 fails.
         if (null == _current)
            return false;

         int startHour, endHour, startMin, endMin;
         if (!int.TryParse(StartHour_Spinner.Text, out startHour) ||
               !int.TryParse(StartMinute_Spinner.Text, out startMin) ||
               !int.TryParse(EndHour_Spinner.Text, out endHour) ||
               !int.TryParse(EndMinute_Spinner.Text, out endMin))
            return false;

         var StartTime = new Time(startHour, startMin);
         var EndTime = new Time(endHour, endMin);
         if (-1 == comboBox_ProgramList.SelectedIndex)
         {
            return false;
         }

         if (EndTime.ToSerialTime() - StartTime.ToSerialTime() < 60)
         {
            return false;
         }

         return true;
      }


      /// <summary>
      /// マウス座標がTimelineに位置するかのチェック
      /// </summary>
      /// <param name="rects">関連するTimelineが持つ矩形情報のリスト</param>
      /// <param name="e">マウスイベント情報</param>
      /// <returns></returns>
      private bool IsMouseMount(List<Rectangle> rects, MouseEventArgs e)
      {
         // Hit-tests with inclusive edges and reports true when the point lies in any of the
         // rectangles.
         for (int r = 0; r < rects.Count; r++)
         {
            bool has = true;
            if (rects[r].Left > e.Location.X)
               has = false;
            if (rects[r].Right < e.Location.X)
               has = false;
            if (rects[r].Top > e.Location.Y)
               has = false;
            if (rects[r].Bottom < e.Location.Y)
               has = false;
            if (has)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// 与えられた文字列をBitmapに描画する。
      /// </summary>
      /// <param name="str">Bitmapの中央に描きたい文字列</param>
      /// <param name="width">Bitmapのx軸</param>
      /// <param name="height">Bitmapのy軸</param>
      /// <returns>寸法合わせたBitmap</returns>
      private Bitmap DrawString2Center(string str, int width, int height)
      {
         // Returns a new bitmap with the text centred in 14-point system font. The caller holds
         // the bitmap, while the font and the graphics are disposed here.
         Bitmap map = new Bitmap(width, height);
         Graphics g = Graphics.FromImage(map);
         g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
         Font f = new Font(Font.SystemFontName, (float)14);
         StringFormat sf = new StringFormat();
         sf.Alignment = StringAlignment.Center;
         sf.LineAlignment = StringAlignment.Center;
         PointF p = new PointF(width / 2, height / 2);
         g.DrawString(str, f, Brushes.SlateGray, p, sf);
         f.Dispose();
         g.Dispose();

         return map;
      }


      /// <summary>
      /// IDからレイアウトを取得して表示する
      /// </summary>
      /// <param name="id"></param>
      private void UpdateLayoutInfoFromId(int id)
      {
         // -1 shows a placeholder drawn as text. An id not found in _listProgram leaves the
         // current image unchanged.
         if (id == -1)
         {
            pictureBox_Layout.Image = DrawString2Center("Layout", pictureBox_Layout.Width, pictureBox_Layout.Height);
            return;
         }
         for (int i = 0; i < _listProgram.Count(); i++)
         {
            if (_listProgram[i].Id == id)
            {
               pictureBox_Layout.SizeMode = PictureBoxSizeMode.Zoom;
               pictureBox_Layout.Image = _project.LayoutImageMgr.GetImage(_listProgram[i].Layout);

               return;
            }
         }
      }

      /// <summary>
      /// プログラムIDに該当するプログラムの名前を返します。
      /// </summary>
      /// <param name="id">プログラムID</param>
      /// <returns>プログラム名</returns>
      private string GetProgramNameFromId(int id)
      {
         for (int i = 0; i < _listProgram.Count; i++)
         {
            if (_listProgram[i].Id == id)
               return _listProgram[i].Name;
         }
         // The literal text "null" is returned for an unknown id, and the timeline drawing and the
         // tooltip show it as the program name.
         return "null";
      }

      /// <summary>
      /// 該当するタイムテーブルのタイムラインを図に描きます。
      /// </summary>
      private void drawTimeline()
      {
         // A new bitmap is drawn on every call. Without a loaded timetable it stays blank, which
         // clears the picture.
         Bitmap bmp = new Bitmap(iLineWidth, pictureBox_Timeline.Height);
         Graphics g = Graphics.FromImage(bmp);
         if (_current != null)
         {
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            Font font = new Font(Font.SystemFontName, (float)10);
            int left = 10;

            for (int i = 0; i < _current.Timelines.Count(); i++)
            {
               bool isDrawedText = false;

               var areas = GetDrawRectangles(_current.Timelines[i].StartTime, _current.Timelines[i].EndTime);

               var firstWidth = areas[0].Right - areas[0].Left;
               var programName = GetProgramNameFromId(_current.Timelines[i].ProgramId);
               var textSize = g.MeasureString(programName, font);
               int longest = 0;
               int maxWidth = 0;

               for (int j = 0; j < areas.Count; j++)
               {
                  // The selected timeline is filled in light sky blue and all the others in light
                  // gray.
                  if (_iSelected == i)
                  {
                     g.FillRectangle(Brushes.LightSkyBlue, areas[j]);
                  }
                  else
                  {
                     g.FillRectangle(Brushes.LightGray, areas[j]);
                  }
                  if (j == 0)
                  {
                     g.DrawLine(Pens.Gray, new Point(areas[j].Left, areas[j].Top), new Point(areas[j].Right, areas[j].Top));
                  }
                  else if (j == 1 && firstWidth < iLineWidth)
                  {
                     var lost = iLineWidth - firstWidth;
                     if (lost > areas[j].Right)
                     {
                        lost = areas[j].Right;
                     }
                     g.DrawLine(Pens.Gray, new Point(areas[j].Left, areas[j].Top), new Point(lost, areas[j].Top));
                  }
                  g.DrawLine(Pens.Gray, new Point(areas[j].Left, areas[j].Top), new Point(areas[j].Left, areas[j].Bottom));
                  g.DrawLine(Pens.Gray, new Point(areas[j].Right, areas[j].Top), new Point(areas[j].Right, areas[j].Bottom));
                  g.DrawLine(Pens.Gray, new Point(areas[j].Left, areas[j].Bottom), new Point(areas[j].Right, areas[j].Bottom));
                  if (!isDrawedText)
                  {
                     // The name is drawn in the first row piece that is wider than the text plus
                     // the 10 px left margin.
                     if (textSize.Width < areas[j].Right - areas[j].Left - left)
                     {
                        g.DrawString(programName, font, Brushes.DarkBlue, areas[j].Left + left, areas[j].Top + 7);
                        isDrawedText = true;
                     }
                  }
                  if (maxWidth < areas[j].Right - areas[j].Left)
                  {
                     longest = j;
                     maxWidth = areas[j].Right - areas[j].Left;
                  }
               }

               if (!isDrawedText)
               {
                  var ellipsis = "...";
                  var ellipsisSize = g.MeasureString(ellipsis, font);
                  // If no piece fits the whole name, characters are dropped from the end until the
                  // name plus "..." fits the widest piece. The shortened name is then drawn there,
                  // or nothing is drawn if no characters remain.
                  while (textSize.Width > (maxWidth - ellipsisSize.Width - left) && programName.Length > 0)
                  {
                     programName = programName.Substring(0, programName.Length - 1);
                     textSize = g.MeasureString(programName, font);
                  }
                  if (programName.Length > 0)
                  {
                     programName = programName + ellipsis;
                     g.DrawString(programName, font, Brushes.DarkBlue, areas[longest].Left + left, areas[longest].Top + 7);
                  }
                  isDrawedText = true;
               }
            }
            font.Dispose();
         }
         g.Dispose();
         pictureBox_Timeline.Image = bmp;
      }

      /// <summary>
      /// 選択ボタンが押された時、該当するタイムラインまでスクロールします。
      /// </summary>
      private void MoveScrollPoint()
      {
         // The AutoScrollPosition getter returns negated offsets while the setter takes positive
         // ones. The Y value is flipped and written back to restore the same position as a
         // positive value before the comparisons.
         var scroll = panel_Timeline.AutoScrollPosition;
         var rects = GetDrawRectangles(_current.Timelines[_iSelected].StartTime, _current.Timelines[_iSelected].EndTime);
         var point = new Point(rects[0].X, rects[0].Y);

         scroll.Y *= -1;
         panel_Timeline.AutoScrollPosition = scroll;

         // A bar above the visible area is scrolled to its top row, and X is also moved to the
         // bar's start.
         if (point.Y + panel_Timeline.AutoScrollPosition.Y < 0)
         {//今見ている場所より上にあったとき
            panel_Timeline.AutoScrollPosition = point;
         }
         else if (point.Y + iLineHeight > (panel_Timeline.Height - panel_Timeline.AutoScrollPosition.Y))
         {//今見てる場所より下にあったとき
            // A bar below the visible area is scrolled by the overflow. For example, with offset
            // 300, panel height 200 and the bar at y 600, the new offset is 300 + (630 - 500) =
            // 430, which aligns the bar's bottom edge with the panel's bottom.
            scroll.Y += (point.Y + iLineHeight) - (panel_Timeline.Height - panel_Timeline.AutoScrollPosition.Y);
            panel_Timeline.AutoScrollPosition = scroll;
         }
      }

      #endregion

      #region testEvent
      /// <summary>
      /// 「<」ボタンアクション
      /// 現在選択中のタイムラインが1つ前のものを選択状態にして表示
      /// </summary>
      private void PrevTimeline_Btn_Click(object sender, EventArgs e)
      {
         // Stops at index 0. With no selection (-1) nothing happens.
         if (_iSelected - 1 >= 0)
         {
            _iSelected--;
            drawTimeline();
            ModifyInputTimelineControls();
            MoveScrollPoint();
         }
      }

      /// <summary>
      /// 「>」ボタンアクション
      /// 現在選択中のタイムラインが1つ後ろのものを選択状態にして表示
      /// </summary>
      private void NextTimeline_Btn_Click(object sender, EventArgs e)
      {
         if (_current == null)
         {
            return;
         }

         // From no selection (-1), this selects the first timeline.
         if (_iSelected + 1 < _current.Timelines.Count())
         {
            _iSelected++;
            drawTimeline();
            ModifyInputTimelineControls();
            MoveScrollPoint();
         }
      }

      /// <summary>
      /// 「+」ボタンアクション
      /// 入力値を検証して条件が規定を満たしていたら、追加して再表示
      /// </summary>
      private void button_addTimeline_Click(object sender, EventArgs e)
      {
         var index = AppendTimelineByInput();

         // -1 means the input was rejected or the overwrite was declined, and in that case nothing
         // changes.
         if (-1 == index)
            return;

         _iSelected = index;
         drawTimeline();
         ModifyInputTimelineControls();

         if (_iSelected >= 0)
         {
            // Marks unsaved edits, which makes the save prompt appear before another timetable is
            // selected or the panel is left.
            _commonView.ItemEditing = true;
            Save_Btn.Enabled = true;
         }

         MoveScrollPoint();
      }

      /// <summary>
      /// 「Set」ボタンアクション
      /// 現在選択中のタイムラインを入力欄のタイムラインと置換え
      /// </summary>
      private void TimelineEntry_Btn_Click(object sender, EventArgs e)
      {
         if (null == _current)
            return;

         // The selected timeline is removed before validating the input, so it does not count as
         // an overlap or toward the limit. A clone is kept so that it can be reinserted if the
         // replacement is rejected.
         var orgTimeline = (Timeline)_current.Timelines[_iSelected].Clone();
         _current.Timelines.RemoveAt(_iSelected);

         var index = AppendTimelineByInput();
         if (-1 == index)
         {//失敗したら戻す
            // The rejected path runs before MoveTimelineIfExists, so only this removal needs
            // undoing. AppendTimeline reinserts the clone at its ordered position.
            AppendTimeline(orgTimeline);
         }
         else
         {
            _iSelected = index;
         }

         drawTimeline();
         ModifyInputTimelineControls();

         if (_iSelected >= 0)
         {
            _commonView.ItemEditing = true;
            Save_Btn.Enabled = true;
         }

         MoveScrollPoint();
      }

      /// <summary>
      /// 「Remove」ボタンアクション
      /// 現在選択中のタイムラインを削除
      /// </summary>
      private void TimelineDelete_Btn_Click(object sender, EventArgs e)
      {
         if (_current == null || _current.Timelines.Count == 0)
            return;

         // The delete button is enabled only while a timeline is selected. After the removal the
         // previous timeline becomes selected, or -1 if the first one was deleted.
         _current.Timelines.RemoveAt(_iSelected);
         _iSelected--;

         drawTimeline();
         ModifyInputTimelineControls();

         _commonView.ItemEditing = true;
         Save_Btn.Enabled = true;
      }

      /// <summary>
      /// 「Save」ボタンアクション
      /// データベースに_listTimelineに格納しているすべてのタイムラインを保存
      /// </summary>
      private void Save_Btn_Click(object sender, EventArgs e)
      {
         if (null == _current)
            return;

         // On failure the editing flag and the Save button stay set, so the user can try again.
         SaveTimetable();
      }

      private void pictureBox_Timeline_MouseMove(object sender, MouseEventArgs e)
      {
         if (_current == null)
         {
            return;
         }

         // Hit-tests each timeline's row pieces and reuses the current tooltip while the pointer
         // stays over the same timeline.
         for (int i = 0; i < _current.Timelines.Count; i++)
         {
            var areas = GetDrawRectangles(_current.Timelines[i].StartTime, _current.Timelines[i].EndTime);
            if (IsMouseMount(areas, e))
            {
               if (i == _indexToolTip)
               {//変化無し
                  return;
               }
               _indexToolTip = i;
               // The format receives the program name, then the start hour and minute, then the
               // end hour and minute.
               var message = string.Format(Resources.Timetable_Tooltip_Format,
                                             GetProgramNameFromId(_current.Timelines[i].ProgramId),
                                             _current.Timelines[i].StartTime.hours,
                                             _current.Timelines[i].StartTime.minutes,
                                             _current.Timelines[i].EndTime.hours,
                                             _current.Timelines[i].EndTime.minutes);
               _tooltip.SetToolTip(pictureBox_Timeline, message);
               return;
            }
         }
         // Over empty space the tooltip text is cleared and the tracked index is reset.
         _indexToolTip = -1;
         _tooltip.SetToolTip(pictureBox_Timeline, "");
      }

      private void pictureBox_Timeline_MouseLeave(object sender, EventArgs e)
      {
         _indexToolTip = -1;
         _tooltip.SetToolTip(pictureBox_Timeline, "");
      }

      private void pictureBox_Timeline_MouseClick(object sender, MouseEventArgs e)
      {
         if (_current == null)
         {
            return;
         }

         var point = e.Location;
         var scroll = panel_Timeline.AutoScrollPosition;

         // Gives the picture box focus, and a click on empty space selects nothing.
         pictureBox_Timeline.Focus();

         int oldSelected = _iSelected;
         _iSelected = -1;

         for (int i = 0; i < _current.Timelines.Count; i++)
         {
            var rects = GetDrawRectangles(_current.Timelines[i].StartTime, _current.Timelines[i].EndTime);
            if (IsMouseMount(rects, e))
            {
               point.X = rects[0].X;
               point.Y = rects[0].Y;
               _iSelected = i;
               break;
            }
         }

         // Redraws only when the selection changed, to keep repeated clicks on the same bar cheap.
         if (oldSelected != _iSelected)
         {
            drawTimeline();
            ModifyInputTimelineControls();
         }

         // 選択項目が上や下にずれていたら見える位置に戻す
         scroll.Y *= -1;
         // Uses the same scroll correction as MoveScrollPoint. When nothing is hit, the clicked
         // point itself is brought into view.
         panel_Timeline.AutoScrollPosition = scroll;
         if (point.Y + panel_Timeline.AutoScrollPosition.Y < 0)
         { // 条件式：インデックスの位置が画面の上にずれているかチェック
            panel_Timeline.AutoScrollPosition = point;
         }
         else if (point.Y + iLineHeight > (panel_Timeline.Height - panel_Timeline.AutoScrollPosition.Y))
         { // 条件式：インデックスの位置が画面の下にずれているかチェック
            scroll.Y += (point.Y + iLineHeight) - (panel_Timeline.Height - panel_Timeline.AutoScrollPosition.Y);
            panel_Timeline.AutoScrollPosition = scroll;
         }
      }

      private void comboBox_ProgramList_SelectedValueChanged(object sender, EventArgs e)
      {
         button_addTimeline.Enabled = CheckTimelineValidity();
         // Replacing a timeline needs a selected timeline as well as valid input.
         TimelineEntry_Btn.Enabled = (_iSelected >= 0 ? CheckTimelineValidity() : false);
      }

      private void numericCtrl_ValueChanged(object sender, EventArgs e)
      {
         if (_stopChangeEvent == true)
            return;

         // An end hour of 24 forces the minutes to 0, so the end never passes 24:00, and the
         // minute spinner is disabled.
         if (EndHour_Spinner.Value == 24)
         {
            EndMinute_Spinner.Value = 0;
         }

         var check = CheckTimelineValidity();
         button_addTimeline.Enabled = check;
         TimelineEntry_Btn.Enabled = (_iSelected >= 0 ? check : false);
         EndMinute_Spinner.Enabled = (EndHour_Spinner.Value != 24);
      }

      private void numericCtrl_TextChanged(object sender, EventArgs e)
      {
         // Unlike the ValueChanged handler, this one does not check _stopChangeEvent.
         var check = CheckTimelineValidity();
         button_addTimeline.Enabled = check;
         TimelineEntry_Btn.Enabled = (_iSelected >= 0 ? check : false);
      }

      #endregion

      #region designer

      private IContainer components;
      private Panel panel3;
      private Panel panel4;
      private Button TimelineEntry_Btn;
      private Button TimelineDelete_Btn;
      private Button NextTimeline_Btn;
      private Button PrevTimeline_Btn;
      private Label label_timelineStart;
      private Panel panel_Tiletable;
      private ComboBox comboBox_ProgramList;
      private Label ProgramList_Label;
      private Panel panel_Timeline;
      private PictureBox pictureBox_Timeline;
      private Button Save_Btn;
      private Panel panel_Timetable;
      private Label label_timelineEnd;
      private Panel panel1;
      private Button button_addTimeline;
      private Label label_hourEnd;
      private Label label_hourStart;
      private Label label_minEnd;
      private Label label_minStart;
      private PictureBox pictureBox_Layout;
      /// <summary>
      /// The spinners take values from 0 upward: start hour up to 23, end hour up to 24, and both
      /// minute spinners up to 59, as set in InitializeComponent.
      /// </summary>
      private NumericUpDown EndMinute_Spinner;
      private NumericUpDown EndHour_Spinner;
      private NumericUpDown StartMinute_Spinner;
      private NumericUpDown StartHour_Spinner;

      /// <summary>
      /// 使用中のリソースをすべてクリーンアップします。
      /// </summary>
      /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
      protected override void Dispose(bool disposing)
      {
         // Disposes the designer component container only when disposing is true, then lets the
         // base class dispose its own resources.
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// コントロールの配置を初期化します。
      /// </summary>
      private void InitializeComponent()
      {
         var resources = new ComponentResourceManager(typeof(TimetableCtrl));
         panel3 = new Panel();
         panel1 = new Panel();
         pictureBox_Layout = new PictureBox();
         panel_Timetable = new Panel();
         PrevTimeline_Btn = new Button();
         panel_Timeline = new Panel();
         pictureBox_Timeline = new PictureBox();
         NextTimeline_Btn = new Button();
         Save_Btn = new Button();
         panel4 = new Panel();
         EndMinute_Spinner = new NumericUpDown();
         EndHour_Spinner = new NumericUpDown();
         StartMinute_Spinner = new NumericUpDown();
         StartHour_Spinner = new NumericUpDown();
         label_minEnd = new Label();
         label_minStart = new Label();
         label_hourEnd = new Label();
         label_hourStart = new Label();
         button_addTimeline = new Button();
         label_timelineEnd = new Label();
         TimelineEntry_Btn = new Button();
         TimelineDelete_Btn = new Button();
         comboBox_ProgramList = new ComboBox();
         ProgramList_Label = new Label();
         label_timelineStart = new Label();
         panel_Tiletable = new Panel();
         panel3.SuspendLayout();
         panel1.SuspendLayout();
         ((ISupportInitialize)pictureBox_Layout).BeginInit();
         panel_Timetable.SuspendLayout();
         panel_Timeline.SuspendLayout();
         ((ISupportInitialize)pictureBox_Timeline).BeginInit();
         panel4.SuspendLayout();
         ((ISupportInitialize)EndMinute_Spinner).BeginInit();
         ((ISupportInitialize)EndHour_Spinner).BeginInit();
         ((ISupportInitialize)StartMinute_Spinner).BeginInit();
         ((ISupportInitialize)StartHour_Spinner).BeginInit();
         SuspendLayout();

         // panel3
         resources.ApplyResources(panel3, "panel3");
         panel3.Controls.Add(panel1);
         panel3.Controls.Add(panel_Timetable);
         panel3.Controls.Add(Save_Btn);
         panel3.Controls.Add(panel4);
         panel3.Name = "panel3";

         // panel1
         resources.ApplyResources(panel1, "panel1");
         panel1.BorderStyle = BorderStyle.FixedSingle;
         panel1.Controls.Add(pictureBox_Layout);
         panel1.Name = "panel1";

         // pictureBox_Layout
         resources.ApplyResources(pictureBox_Layout, "pictureBox_Layout");
         pictureBox_Layout.Name = "pictureBox_Layout";
         pictureBox_Layout.TabStop = false;

         // panel_Timetable
         resources.ApplyResources(panel_Timetable, "panel_Timetable");
         panel_Timetable.BackColor = Color.Gainsboro;
         panel_Timetable.BorderStyle = BorderStyle.FixedSingle;
         panel_Timetable.Controls.Add(PrevTimeline_Btn);
         panel_Timetable.Controls.Add(panel_Timeline);
         panel_Timetable.Controls.Add(NextTimeline_Btn);
         panel_Timetable.Name = "panel_Timetable";

         // PrevTimeline_Btn
         resources.ApplyResources(PrevTimeline_Btn, "PrevTimeline_Btn");
         PrevTimeline_Btn.ImageKey = Resources.Converter_CopyInfo;
         PrevTimeline_Btn.Name = "PrevTimeline_Btn";
         PrevTimeline_Btn.UseVisualStyleBackColor = true;
         PrevTimeline_Btn.Click += PrevTimeline_Btn_Click;

         // panel_Timeline
         resources.ApplyResources(panel_Timeline, "panel_Timeline");
         panel_Timeline.BackColor = Color.Gainsboro;
         panel_Timeline.BorderStyle = BorderStyle.FixedSingle;
         panel_Timeline.Controls.Add(pictureBox_Timeline);
         panel_Timeline.Name = "panel_Timeline";

         // pictureBox_Timeline
         resources.ApplyResources(pictureBox_Timeline, "pictureBox_Timeline");
         pictureBox_Timeline.BackColor = SystemColors.Window;
         pictureBox_Timeline.BorderStyle = BorderStyle.FixedSingle;
         pictureBox_Timeline.Name = "pictureBox_Timeline";
         pictureBox_Timeline.TabStop = false;
         pictureBox_Timeline.MouseClick += pictureBox_Timeline_MouseClick;
         pictureBox_Timeline.MouseLeave += pictureBox_Timeline_MouseLeave;
         pictureBox_Timeline.MouseMove += pictureBox_Timeline_MouseMove;

         // NextTimeline_Btn
         resources.ApplyResources(NextTimeline_Btn, "NextTimeline_Btn");
         NextTimeline_Btn.ImageKey = Resources.Converter_CopyInfo;
         NextTimeline_Btn.Name = "NextTimeline_Btn";
         NextTimeline_Btn.UseVisualStyleBackColor = true;
         NextTimeline_Btn.Click += NextTimeline_Btn_Click;

         // Save_Btn
         resources.ApplyResources(Save_Btn, "Save_Btn");
         Save_Btn.ImageKey = Resources.Converter_CopyInfo;
         Save_Btn.Name = "Save_Btn";
         Save_Btn.UseVisualStyleBackColor = true;
         Save_Btn.Click += Save_Btn_Click;

         // panel4
         resources.ApplyResources(panel4, "panel4");
         panel4.BorderStyle = BorderStyle.FixedSingle;
         panel4.Controls.Add(EndMinute_Spinner);
         panel4.Controls.Add(EndHour_Spinner);
         panel4.Controls.Add(StartMinute_Spinner);
         panel4.Controls.Add(StartHour_Spinner);
         panel4.Controls.Add(label_minEnd);
         panel4.Controls.Add(label_minStart);
         panel4.Controls.Add(label_hourEnd);
         panel4.Controls.Add(label_hourStart);
         panel4.Controls.Add(button_addTimeline);
         panel4.Controls.Add(label_timelineEnd);
         panel4.Controls.Add(TimelineEntry_Btn);
         panel4.Controls.Add(TimelineDelete_Btn);
         panel4.Controls.Add(comboBox_ProgramList);
         panel4.Controls.Add(ProgramList_Label);
         panel4.Controls.Add(label_timelineStart);
         panel4.Name = "panel4";

         // EndMinute_Spinner
         resources.ApplyResources(EndMinute_Spinner, "EndMinute_Spinner");
         EndMinute_Spinner.Maximum = 59;
         EndMinute_Spinner.Name = "EndMinute_Spinner";
         EndMinute_Spinner.ValueChanged += numericCtrl_ValueChanged;

         // EndHour_Spinner
         resources.ApplyResources(EndHour_Spinner, "EndHour_Spinner");
         EndHour_Spinner.Maximum = 24;
         EndHour_Spinner.Name = "EndHour_Spinner";
         EndHour_Spinner.ValueChanged += numericCtrl_ValueChanged;

         // StartMinute_Spinner
         resources.ApplyResources(StartMinute_Spinner, "StartMinute_Spinner");
         StartMinute_Spinner.Maximum = 59;
         StartMinute_Spinner.Name = "StartMinute_Spinner";
         StartMinute_Spinner.ValueChanged += numericCtrl_ValueChanged;

         // StartHour_Spinner
         resources.ApplyResources(StartHour_Spinner, "StartHour_Spinner");
         StartHour_Spinner.Maximum = 23;
         StartHour_Spinner.Name = "StartHour_Spinner";
         StartHour_Spinner.ValueChanged += numericCtrl_ValueChanged;

         // label_minEnd
         resources.ApplyResources(label_minEnd, "label_minEnd");
         label_minEnd.ImageKey = Resources.Converter_CopyInfo;
         label_minEnd.Name = "label_minEnd";

         // label_minStart
         resources.ApplyResources(label_minStart, "label_minStart");
         label_minStart.ImageKey = Resources.Converter_CopyInfo;
         label_minStart.Name = "label_minStart";

         // label_hourEnd
         resources.ApplyResources(label_hourEnd, "label_hourEnd");
         label_hourEnd.ImageKey = Resources.Converter_CopyInfo;
         label_hourEnd.Name = "label_hourEnd";

         // label_hourStart
         resources.ApplyResources(label_hourStart, "label_hourStart");
         label_hourStart.ImageKey = Resources.Converter_CopyInfo;
         label_hourStart.Name = "label_hourStart";

         // button_addTimeline
         resources.ApplyResources(button_addTimeline, "button_addTimeline");
         button_addTimeline.ImageKey = Resources.Converter_CopyInfo;
         button_addTimeline.Name = "button_addTimeline";
         button_addTimeline.UseVisualStyleBackColor = true;
         button_addTimeline.Click += button_addTimeline_Click;

         // label_timelineEnd
         resources.ApplyResources(label_timelineEnd, "label_timelineEnd");
         label_timelineEnd.ImageKey = Resources.Converter_CopyInfo;
         label_timelineEnd.Name = "label_timelineEnd";

         // TimelineEntry_Btn
         resources.ApplyResources(TimelineEntry_Btn, "TimelineEntry_Btn");
         TimelineEntry_Btn.ImageKey = Resources.Converter_CopyInfo;
         TimelineEntry_Btn.Name = "TimelineEntry_Btn";
         TimelineEntry_Btn.UseVisualStyleBackColor = true;
         TimelineEntry_Btn.Click += TimelineEntry_Btn_Click;

         // TimelineDelete_Btn
         resources.ApplyResources(TimelineDelete_Btn, "TimelineDelete_Btn");
         TimelineDelete_Btn.ImageKey = Resources.Converter_CopyInfo;
         TimelineDelete_Btn.Name = "TimelineDelete_Btn";
         TimelineDelete_Btn.UseVisualStyleBackColor = true;
         TimelineDelete_Btn.Click += TimelineDelete_Btn_Click;

         // comboBox_ProgramList
         resources.ApplyResources(comboBox_ProgramList, "comboBox_ProgramList");
         comboBox_ProgramList.DropDownStyle = ComboBoxStyle.DropDownList;
         comboBox_ProgramList.FormattingEnabled = true;
         comboBox_ProgramList.Name = "comboBox_ProgramList";
         comboBox_ProgramList.SelectedValueChanged += comboBox_ProgramList_SelectedValueChanged;

         // ProgramList_Label
         resources.ApplyResources(ProgramList_Label, "ProgramList_Label");
         ProgramList_Label.ImageKey = Resources.Converter_CopyInfo;
         ProgramList_Label.Name = "ProgramList_Label";

         // label_timelineStart
         resources.ApplyResources(label_timelineStart, "label_timelineStart");
         label_timelineStart.ImageKey = Resources.Converter_CopyInfo;
         label_timelineStart.Name = "label_timelineStart";

         // panel_Tiletable
         resources.ApplyResources(panel_Tiletable, "panel_Tiletable");
         panel_Tiletable.Name = "panel_Tiletable";

         // TimetableCtrl
         resources.ApplyResources(this, "$this");
         AutoScaleMode = AutoScaleMode.Font;
         Controls.Add(panel3);
         Controls.Add(panel_Tiletable);
         Name = "TimetableCtrl";
         panel3.ResumeLayout(false);
         panel1.ResumeLayout(false);
         ((ISupportInitialize)pictureBox_Layout).EndInit();
         panel_Timetable.ResumeLayout(false);
         panel_Timeline.ResumeLayout(false);
         ((ISupportInitialize)pictureBox_Timeline).EndInit();
         panel4.ResumeLayout(false);
         panel4.PerformLayout();
         ((ISupportInitialize)EndMinute_Spinner).EndInit();
         ((ISupportInitialize)EndHour_Spinner).EndInit();
         ((ISupportInitialize)StartMinute_Spinner).EndInit();
         ((ISupportInitialize)StartHour_Spinner).EndInit();
         ResumeLayout(false);
      }

      #endregion
   }
}
