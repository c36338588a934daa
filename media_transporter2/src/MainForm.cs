/*
 * Main window that shows one panel at a time inside MainPanel, chosen by four navigation buttons
 * or the F6–F9 keys, each button carrying its panel in Tag. Loading a project file replaces the
 * current Project, rebuilds every panel against it, saves it, checks its contents and may queue
 * background encoding. Conversion events from the project's manager drive the right-hand status
 * label, and status messages from the shown panel drive the left-hand one. Every panel change goes
 * through SwitchMainPanelTo, where the panel being left can refuse; closing the form asks the same
 * question and may stop a running encode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using media_transporter2.Utilities;

namespace media_transporter2
{
	public class MainForm : Form
	{
		private IContainer components;

		/// <summary>
		/// Currently loaded project; null until the first successful load, so the first ProjectCtrl
		/// is built without one.
		/// </summary>
		private Project myProject;

		private StatusStrip StatusBar;

		private Panel MainPanel;

		private ToolStripStatusLabel StatusLabel;

		private ToolStripStatusLabel ConvertStatusLabel;

		private ORLabelButton ProjectButton;

		private ORLabelButton ProgramButton;

		private ORLabelButton ScheduleButton;

		private ORLabelButton TransmitButton;

		private ProjectCtrl projectCtrl;

		private NodeCtrl nodeCtrl;

		private ProgramCtrl programCtrl;

		private ScheduleCtrl scheduleCtrl;

		private Panel panel1;

		private PictureBox TitlePicture;

		private ORButton Config_Btn;

		private ORButton Help_Btn;

		private ContextMenuStrip HelpMenu;

		private ToolStripMenuItem webManualToolStripMenuItem;

		private ToolStripMenuItem versionToolStripMenuItem;

		/// <summary>
		/// The four navigation buttons; a button's Tag is the PanelBase it opens, or null when it
		/// has none.
		/// </summary>
		private ORLabelButton[] navigationButtons;

		private const int WM_DPICHANGED = 736;

		/// <summary>
		/// GetDeviceCaps index for horizontal logical pixels per inch, read in DpiSetup.
		/// </summary>
		private const int LOGPIXELSX = 88;

		[DllImport("user32.dll")]
		private static extern IntPtr GetWindowDC(IntPtr hwnd);

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(IntPtr hdc, int index);

		[DllImport("user32.dll")]
		private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		public MainForm()
		{
			// Runs before InitializeComponent so DpiHelper.Dpi is set before any child control is
			// created; reading this.Handle here forces the window handle to exist early.
			DpiSetup();
			InitializeComponent();

			SetSize_Panel1();

			MainPanel.BackColor = Settings.Default.MainControlColor;
			StatusBar.SizingGrip = false;

			navigationButtons = new ORLabelButton[] { ProjectButton, ProgramButton, ScheduleButton, TransmitButton };
			// Clears every Tag, so only ProjectButton, tagged next, can be enabled until a project
			// is loaded and SetupPanelControlls tags the rest.
			DisableAllNavigationButtons();

			projectCtrl = new ProjectCtrl(myProject);
			ProjectButton.Tag = projectCtrl;
			projectCtrl.LoadProjectRequest += LoadProject;
			projectCtrl.EncodeCanceled += projectCtr_EncodeCanceled;

			ProjectButton.PerformClick_Fake();
			UpdateNavigationButtons();

			SwitchMainPanelTo(projectCtrl);

			projectCtrl.CommandLine_Check();

			// setup the icon
			this.Icon = global::media_transporter2.Properties.Resources.MainIcon;
		}

		/// <summary>
		/// Reads the display's horizontal DPI from the form's device context and stores it in
		/// DpiHelper.Dpi; the HDC is released right after the read.
		/// </summary>
		private void DpiSetup()
		{
			using (var g = Graphics.FromHwnd(this.Handle))
			{
				var desktop = g.GetHdc();
				var dpi = GetDeviceCaps(desktop, LOGPIXELSX);
				g.ReleaseHdc(desktop);
				DpiHelper.Dpi = dpi;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
		}

		private void SetSize_Panel1()
		{
			// For a 50-pixel-high TransmitButton, lh is 5, so panel1 starts 5 pixels lower than
			// the button's top edge, is 45 high and runs from the button's right edge to the
			// form's right edge.
			int lh = (int)(TransmitButton.Height * (0.1));

			panel1.Location = new System.Drawing.Point(TransmitButton.Location.X + TransmitButton.Width, TransmitButton.Location.Y + lh);
			panel1.Size = new System.Drawing.Size(this.Width - panel1.Location.X, TransmitButton.Height - lh);
			panel1.BringToFront();
		}

		private void Ctrl_Panel_Load(object sender, EventArgs e)
		{
			CheckTPSDK();
		}

		private void DisableAllNavigationButtons()
		{
			foreach (var b in navigationButtons)
			{
				b.RemoveSelectStatus();
				b.Enabled = false;
				b.Tag = null;
			}

			Set_ConfigBtnStatus();
		}

		/// <summary>
		/// Only buttons whose Tag holds a panel are re-evaluated; untagged buttons keep their
		/// current Enabled state, which is false after DisableAllNavigationButtons.
		/// </summary>
		private void UpdateNavigationButtons()
		{
			foreach (var b in navigationButtons)
			{
				var p = b.Tag as PanelBase;
				
				if (p != null)
				{
					b.Enabled = p.CanEnterPanel();					
				}
			}

			Set_ConfigBtnStatus();
		}

		/// <summary>
		/// The config button is usable only with a loaded project whose saving has not failed.
		/// SwitchMainPanelTo later binds Enabled to the shown panel's SettingEnable instead.
		/// </summary>
		private void Set_ConfigBtnStatus()
		{
			if (this.myProject != null && this.myProject.IsSaveFailed == false)
			{
				this.Config_Btn.Enabled = true;
			}
			else
			{
				this.Config_Btn.Enabled = false;
			}
		}

		private void Call_UpdateNavigationButtons(object sender, EventArgs e)
		{
			UpdateNavigationButtons();
		}

		/// <summary>
		/// Rebuilds all four panels against the current myProject, disposing the previous ones,
		/// then recomputes which buttons may be entered.
		/// </summary>
		private void SetupPanelControlls()
		{
			// -------------------------------------------------------------
			if (projectCtrl != null)
			{
				// Handlers come off before disposal so the old control no longer calls into this
				// form.
				projectCtrl.LoadProjectRequest -= LoadProject;
				projectCtrl.EncodeCanceled -= projectCtr_EncodeCanceled;
				projectCtrl.ResouceRelease();
				projectCtrl.Dispose();
				projectCtrl = null;
			}

			projectCtrl = new ProjectCtrl(myProject);
			ProjectButton.Tag = projectCtrl;
			projectCtrl.LoadProjectRequest += LoadProject;
			projectCtrl.EncodeCanceled += projectCtr_EncodeCanceled;

			// -------------------------------------------------------------
			if (nodeCtrl != null)
			{
				// Frees the notification port for the new screen's receiver.
				nodeCtrl.BeforeDispose();
				nodeCtrl.Dispose();
				nodeCtrl = null;
			}
			nodeCtrl = new NodeCtrl(myProject);
			TransmitButton.Tag = nodeCtrl;

			// -------------------------------------------------------------
			if (programCtrl != null)
			{
				programCtrl.Dispose();
				programCtrl = null;
			}
			programCtrl = new ProgramCtrl(myProject);
			programCtrl.ProgramNumUpdate += Call_UpdateNavigationButtons;
			ProgramButton.Tag = programCtrl;

			// -------------------------------------------------------------
			if (scheduleCtrl != null)
			{
				scheduleCtrl.Dispose();
				scheduleCtrl = null;
			}
			scheduleCtrl = new ScheduleCtrl(myProject);
			ScheduleButton.Tag = scheduleCtrl;

			// -------------------------------------------------------------
			UpdateNavigationButtons();
		}

		/// <summary>
		/// Handles a load request from ProjectCtrl. On failure the project panel reloads; on
		/// success the steps run in order: prune logs, record the UI thread id, save, run the
		/// contents check, queue background encoding, then show the requested panel and record the
		/// file in history.
		/// </summary>
		private void LoadProject(object sender, LoadProjectRequestEventArgs e)
		{
			if (LoadProject(e.ProjectFilename) == false && projectCtrl != null)
			{
				projectCtrl.ProjectReload();
			}
			else
			{
				// Delete old logs.
				DeviceLog.RemoveOldLogs(myProject);
				myProject.mainThreadID = Thread.CurrentThread.ManagedThreadId;

				myProject.SaveToFile();

				CheckContentsFile();

				// background encode
				BGConvertProgram();

				if (e.PanelChange == true)
				{
					// The Program button is highlighted only if the switch really happened, that
					// is, a different panel was requested and the current one agreed to be left.
					if (SwitchMainPanelTo(programCtrl) == true)
					{
						ResetButtonHighlight();
						ProgramButton.PerformClick_Fake();
						ResetSelectedStatus(ProgramButton);
					}
				}
				else
				{
					SwitchMainPanelTo(projectCtrl);
				}

				if (projectCtrl != null)
				{
					projectCtrl.SaveHistory(e.ProjectFilename);
				}
			}
		}

		private bool LoadProject(string filename)
		{
			try
			{
				var oldProject = myProject;
				// If LoadFromFile throws, the assignment never happens and the previously loaded
				// project stays current.
				myProject = Project.LoadFromFile(filename);

				// unbind and bind Event
				myProject.ConvertCFMgr.ProgressUpdateEvent -= SetConvertStatusText;
				myProject.ConvertCFMgr.CompleteConvertProcessEvent -= ConvertCFMgr_CompleteConvertProcessEvent;
				myProject.ProjectSaveFailedEvent -= CatchProjectSaveFailed;

				myProject.ConvertCFMgr.ProgressUpdateEvent += SetConvertStatusText;
				myProject.ConvertCFMgr.CompleteConvertProcessEvent += ConvertCFMgr_CompleteConvertProcessEvent;
				myProject.ProjectSaveFailedEvent += CatchProjectSaveFailed;

				// The old project is disposed only after the new one has loaded and been wired up.
				if (oldProject != null)
				{
					oldProject.Dispose();
					oldProject = null;
				}

				SetupPanelControlls();

				this.Text = System.IO.Path.GetFileName(filename) + " - " + VersionInfo.ApplicationTitle;

				return true;
			}
			catch (InvalidProjectFileFormatException)
			{
				MessageBox.Show(
					string.Format(Resources.Project_LoadFailMessage, filename, Resources.Project_InvalidFileFormat),
					Resources.MsgBox_Title_Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
				return false;
			}
			catch (UnsupportedProjectFileVersion)
			{
				MessageBox.Show(
					string.Format(Resources.Project_LoadFailMessage, filename, Resources.Project_UnsupportedFileVersion),
					Resources.MsgBox_Title_Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
				return false;
			}
			catch (OperationCanceledException)
			{
				return false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					string.Format(Resources.Project_LoadFailMessage, filename, ex.Message),
					Resources.MsgBox_Title_Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
				return false;
			}
		}

		/// <summary>
		/// Resets the window to an empty project view when saving fails. It clears MainPanel
		/// directly instead of calling SwitchMainPanelTo, so the shown panel cannot refuse and its
		/// leave hooks do not run.
		/// </summary>
		private void CatchProjectSaveFailed(object sender, EventArgs e)
		{
			this.DisableAllNavigationButtons();
			this.Config_Btn.Enabled = false;
			MainPanel.Controls.Clear();
			MainPanel.Controls.Add(this.projectCtrl);

			ProjectButton.PerformClick_Fake();
			projectCtrl.ClearProject();

			this.Text = VersionInfo.ApplicationTitle;
			StatusLabel.Text = "";
			ConvertStatusLabel.Text = "";
		}

		/// <summary>
		/// Returns false and changes nothing when the target is already shown or the current
		/// panel's BeforeLeavePanel refuses. MainPanel is assumed to hold at most one control, at
		/// index 0. The order is: new panel's BeforeEnterPanel, add and size it, bind Config_Btn,
		/// then the old panel's AfterLeavePanel, then the new panel's AfterEnterPanel.
		/// </summary>
		private bool SwitchMainPanelTo(PanelBase panel)
		{
			PanelBase oldPanel = null;

			if (MainPanel.Controls.Count > 0)
			{
				oldPanel = MainPanel.Controls[0] as PanelBase;
				
				if (oldPanel != null)
				{
					if (oldPanel == panel)
					{
						return false;
					}
					else if (!oldPanel.BeforeLeavePanel())
					{
						return false;
					}
				}

				MainPanel.Controls.Clear();
			}

			panel.BeforeEnterPanel();

			panel.UpdateStatusMessageRequest += SetStatusText;
			// Clearing first keeps only one Enabled binding, to the panel now shown.
			Config_Btn.DataBindings.Clear();

			MainPanel.Controls.Add(panel);
			panel.Size = MainPanel.Size;

			Config_Btn.DataBindings.Add("Enabled", panel, "SettingEnable");
			Config_Btn.Enabled = panel.SettingEnable;
			if (oldPanel != null)
			{
				oldPanel.UpdateStatusMessageRequest -= SetStatusText;
				oldPanel.AfterLeavePanel();
			}

			panel.AfterEnterPanel();

			// Progress Status reset
			if (string.Compare(ConvertStatusLabel.Text, Resources.Converter_ConvertComplete) == 0
				|| string.Compare(ConvertStatusLabel.Text, Resources.Converter_ConvertCancel) == 0)
			{
				ConvertStatusLabel.Text = "";
			}

			return true;
		}

		/// <summary>
		/// The shown panel may cancel the close first; a running encode then needs confirmation
		/// before it is stopped. Settings are saved and the project is disposed only once closing
		/// goes ahead.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			PanelBase p = null;

			if (MainPanel.Controls.Count > 0)
			{
				p = MainPanel.Controls[0] as PanelBase;
				
				if (p != null && !p.BeforeLeavePanel())
				{
					e.Cancel = true;
					return;
				}
			}


			// encode stop
			if (myProject != null && myProject.ConvertCFMgr.IsProcessing == true)
			{
				if (System.Windows.Forms.MessageBox.Show(Resources.Converter_ConvertStop_Exit, Resources.MsgBox_Title_Confirm, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning) == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}

				// unbind Event
				myProject.ConvertCFMgr.ProgressUpdateEvent -= SetConvertStatusText;
				myProject.ConvertCFMgr.CompleteConvertProcessEvent -= ConvertCFMgr_CompleteConvertProcessEvent;
				myProject.ProjectSaveFailedEvent -= CatchProjectSaveFailed;

				// stop
				myProject.ConvertCFMgr.EncodeStop();
			}

			if (p != null)
			{
				p.AfterLeavePanel();
			}

			Settings.Default.Save();
			MainPanel.Controls.Clear();

			if (myProject != null)
			{
				myProject.Dispose();
				myProject = null;
			}

			base.OnClosing(e);
		}

		private void ResetButtonHighlight()
		{
			foreach (var b in navigationButtons)
			{
				b.ForeColor = System.Drawing.SystemColors.ControlText;
			}
		}

		/// <summary>
		/// Clears the selected look on every ORLabelButton placed directly on the form except the
		/// sender; the navigation buttons are direct children, added in InitializeComponent.
		/// </summary>
		private void ResetSelectedStatus(Object sender)
		{
			if (!(sender is ORLabelButton))
			{
				return;
			}

			foreach (Control c in Controls)
			{
				if (c is ORLabelButton && c != sender)
				{
					((ORLabelButton)c).RemoveSelectStatus();
				}
			}
		}

		/// <summary>
		/// A button whose Tag holds no panel does nothing; a sender that is not an ORLabelButton
		/// throws.
		/// </summary>
		private void NavigationButtonClick(object sender, EventArgs e)
		{
			ORLabelButton btn = sender as ORLabelButton;

			if (btn == null)
			{
				throw new InvalidOperationException();
			}

			var targetPanel = btn.Tag as PanelBase;

			if (targetPanel != null)
			{
				if (SwitchMainPanelTo(targetPanel) == true)
				{
					ResetSelectedStatus(sender);
					btn.PerformClick_Fake();
				}
			}
		}

		private void Config_Btn_Click(object sender, EventArgs e)
		{
			ConfigDialog cd = new ConfigDialog(myProject);
			// The project is saved only when the dialog closes with OK.
			if (cd.ShowDialog() == DialogResult.OK)
			{
				myProject.SaveToFile();
			}
		}

		/// <summary>
		/// Messages are dropped while no project is loaded or after its save has failed, so the
		/// save-failure reset is not overwritten.
		/// </summary>
		private void SetStatusText(object sender, SetStatusEventArgs e)
		{
			if (this.myProject == null)
			{   // error message, prevent NullReferenceException
				return;
			}

			if (this.myProject != null && this.myProject.IsSaveFailed == false)
			{
				this.StatusLabel.Text = e.Message;
			}
		}

		/// <summary>
		/// Runs on form Load. If no SDK path is found the failure is logged and shown, and the form
		/// closes.
		/// </summary>
		private void CheckTPSDK()
		{
			if (ConvertContentsFileManager.Get_SDKPath() == null)
			{
				SystemLog.WriteLog("Failed to find the SDK to use for conversion.");
				MessageBox.Show(Resources.ErrorMsg_LostTPSDK, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Close();
			}
			else
			{
				SystemLog.WriteLog("Application started.");
			}
		}

		private void CheckContentsFile()
		{
			// The check dialog opens only when the project has at least one source file.
			if (myProject != null && myProject.ContentsFileMgr.SourceFiles.Count > 0)
			{
				using (Dialog_CheckContentsFile Dlg_ChkCont = new Dialog_CheckContentsFile(myProject, true))
				{
					Dlg_ChkCont.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Queues every file that needs encoding at low priority, only when the project's config
		/// turns on background encoding.
		/// </summary>
		private void BGConvertProgram()
		{
			if (!myProject.Config.BackgroundEncode)
			{
				return;
			}
			myProject.ConvertCFMgr.Add(myProject.ContentsFileMgr.GetEncodeRequiredFiles(), Settings.Default.Convert_PriorityLow);
		}

		private void SetConvertStatusText(object sender, ConvertProcessProgressUpdateEvent e)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			if (string.Compare("Unknown", e.CurrentProgress) == 0)
			{
				return;
			}
			sb.Append(GetFileString(e.CurrentFileName));
			sb.Append(CreateProgressText(e.CurrentProgress));
			sb.Append(" ");
			sb.Append(string.Format(Resources.Converter_FileCount, e.FileCount.ToString()));
			SetConvertStatus(sb.ToString());
		}

		private string GetFileString(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return "";
			}

			string name = fileName;
			int checkNum = fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			// Only the part after the last folder separator is kept. A separator at index 0 leaves
			// the name unchanged.
			if (0 < checkNum && checkNum < fileName.Length)
			{
				name = fileName.Substring(checkNum + 1);
			}

			string tmpName = name;

			int overNum = StringChecker.Get_OverNum(name, ConvertStatusLabel.Font, new System.Drawing.Size(200, 18));

			if (overNum > 0)
			{
				// Drops overNum + 1 characters and adds "...", so the name fits a 200x18 box. For a
				// 30-character name with overNum 5, 24 characters remain before the "...".
				tmpName = name.Substring(0, name.Length - overNum - 1);
				tmpName = tmpName + "...";
			}

			return tmpName;
		}

		/// <summary>
		/// Order of checks: "Unknown", then any text containing ':' formatted as a time (for
		/// example "00:01:30"), then an integer such as "42" formatted as a percent; anything else
		/// is shown as is.
		/// </summary>
		private string CreateProgressText(string progress)
		{
			if (string.IsNullOrEmpty(progress))
			{
				return "";
			}

			int persent;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			if (string.Compare(progress, "Unknown") == 0)
			{
				sb.Append(Resources.Convert_EncodeProgress_Unknown);
			}
			else if (progress.Contains(":"))
			{
				sb.Append(string.Format(Resources.Convert_EncodeProgress_Time, progress));
			}
			else if (Int32.TryParse(progress, out persent))
			{
				sb.Append(string.Format(Resources.Convert_EncodeProgress_Percent, persent));
			}
			else
			{
				sb.Append(progress);
			}

			return sb.ToString();
		}

		private void ConvertCFMgr_CompleteConvertProcessEvent(object sender, EventArgs e)
		{
			SetConvertStatus(Resources.Converter_ConvertComplete);
		}

		private void projectCtr_EncodeCanceled(object sender, EventArgs e)
		{
			SetConvertStatus(Resources.Converter_ConvertCancel);
		}

		/// <summary>
		/// Invoke runs the label update on the form's UI thread, so conversion events raised on
		/// other threads can set it. Any exception from Invoke is swallowed and the label stays as
		/// it was.
		/// </summary>
		private void SetConvertStatus(string str)
		{
			try
			{
				this.Invoke(
					(MethodInvoker)(() => this.ConvertStatusLabel.Text = str
				));
			}
			catch
			{
				return;
			}
		}

		private void Help_Btn_Click(object sender, EventArgs e)
		{
			HelpMenu.Show(Help_Btn, new System.Drawing.Point(0, Help_Btn.Height));
		}

		private void versionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (VersionInfoDialog v = new VersionInfoDialog())
			{
				v.ShowDialog();
			}
		}

		private void webManualToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// KeyPreview, set in InitializeComponent, lets the form see these keys before its child
		/// controls. F6 always tries the project panel; F7–F9 act only when their button is
		/// enabled.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.F6:
					this.NavigationButtonClick(this.ProjectButton, new EventArgs());
					break;

				case System.Windows.Forms.Keys.F7:
					if (this.ProgramButton.Enabled)
						this.NavigationButtonClick(this.ProgramButton, new EventArgs());
					break;

				case System.Windows.Forms.Keys.F8:
					if (this.ScheduleButton.Enabled)
						this.NavigationButtonClick(this.ScheduleButton, new EventArgs());
					break;

				case System.Windows.Forms.Keys.F9:
					if (this.TransmitButton.Enabled)
						this.NavigationButtonClick(this.TransmitButton, new EventArgs());
					break;

				default:
					break;
			}

			base.OnKeyDown(e);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-built layout that creates the controls, adds them directly to the form, wires
		/// the button and menu clicks, turns on KeyPreview and attaches the Load handler that runs
		/// CheckTPSDK.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            StatusBar = new StatusStrip();
            StatusLabel = new ToolStripStatusLabel();
            ConvertStatusLabel = new ToolStripStatusLabel();
            MainPanel = new Panel();
            panel1 = new Panel();
            TitlePicture = new PictureBox();
            HelpMenu = new ContextMenuStrip(components);
            webManualToolStripMenuItem = new ToolStripMenuItem();
            versionToolStripMenuItem = new ToolStripMenuItem();
            Help_Btn = new ORButton();
            Config_Btn = new ORButton();
            TransmitButton = new ORLabelButton();
            ProjectButton = new ORLabelButton();
            ProgramButton = new ORLabelButton();
            ScheduleButton = new ORLabelButton();
            StatusBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(TitlePicture)).BeginInit();
            HelpMenu.SuspendLayout();
            SuspendLayout();
            // 
            // StatusBar
            // 
            StatusBar.Items.AddRange(new ToolStripItem[] {
            StatusLabel,
            ConvertStatusLabel});
            resources.ApplyResources(StatusBar, "StatusBar");
            StatusBar.Name = "StatusBar";
            StatusBar.SizingGrip = false;
            // 
            // StatusLabel
            // 
            resources.ApplyResources(StatusLabel, "StatusLabel");
            StatusLabel.BackColor = System.Drawing.SystemColors.Control;
            StatusLabel.Name = "StatusLabel";
            StatusLabel.Spring = true;
            // 
            // ConvertStatusLabel
            // 
            ConvertStatusLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(ConvertStatusLabel, "ConvertStatusLabel");
            ConvertStatusLabel.Name = "ConvertStatusLabel";
            // 
            // MainPanel
            // 
            resources.ApplyResources(MainPanel, "MainPanel");
            MainPanel.Name = "MainPanel";
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(44, 75, 92);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // TitlePicture
            // 
            TitlePicture.Image = Properties.Resources.tp2_title_20140908c_1020x62;
            resources.ApplyResources(TitlePicture, "TitlePicture");
            TitlePicture.Name = "TitlePicture";
            TitlePicture.TabStop = false;
            // 
            // HelpMenu
            // 
            HelpMenu.Items.AddRange(new ToolStripItem[] {
            webManualToolStripMenuItem,
            versionToolStripMenuItem});
            HelpMenu.Name = "HelpMenu";
            resources.ApplyResources(HelpMenu, "HelpMenu");
            // 
            // webManualToolStripMenuItem
            // 
            resources.ApplyResources(webManualToolStripMenuItem, "webManualToolStripMenuItem");
            webManualToolStripMenuItem.Name = "webManualToolStripMenuItem";
            webManualToolStripMenuItem.Click += webManualToolStripMenuItem_Click;
            // 
            // versionToolStripMenuItem
            // 
            versionToolStripMenuItem.Name = "versionToolStripMenuItem";
            resources.ApplyResources(versionToolStripMenuItem, "versionToolStripMenuItem");
            versionToolStripMenuItem.Click += versionToolStripMenuItem_Click;
            // 
            // Help_Btn
            // 
            Help_Btn.ClickedImage = Properties.Resources.Help_Click;
            Help_Btn.CurrentImage = Properties.Resources.Help_Enable;
            Help_Btn.DisableImage = Properties.Resources.Help_Disable;
            Help_Btn.EnableImage = Properties.Resources.Help_Enable;
            Help_Btn.EnterImage = Properties.Resources.Help_Over;
            resources.ApplyResources(Help_Btn, "Help_Btn");
            Help_Btn.ForeColor = System.Drawing.Color.White;
            Help_Btn.Name = "Help_Btn";
            Help_Btn.UseVisualStyleBackColor = true;
            Help_Btn.Click += Help_Btn_Click;
            // 
            // Config_Btn
            // 
            Config_Btn.ClickedImage = Properties.Resources.Option_Click;
            Config_Btn.CurrentImage = Properties.Resources.Option_Enable;
            Config_Btn.DisableImage = Properties.Resources.Option_Disable;
            Config_Btn.EnableImage = Properties.Resources.Option_Enable;
            Config_Btn.EnterImage = Properties.Resources.Option_Over;
            resources.ApplyResources(Config_Btn, "Config_Btn");
            Config_Btn.ForeColor = System.Drawing.Color.White;
            Config_Btn.Name = "Config_Btn";
            Config_Btn.UseVisualStyleBackColor = true;
            Config_Btn.Click += Config_Btn_Click;
            // 
            // TransmitButton
            // 
            resources.ApplyResources(TransmitButton, "TransmitButton");
            TransmitButton.ForeColor = System.Drawing.Color.White;
            TransmitButton.Name = "TransmitButton";
            TransmitButton.Click += NavigationButtonClick;
            // 
            // ProjectButton
            // 
            resources.ApplyResources(ProjectButton, "ProjectButton");
            ProjectButton.ForeColor = System.Drawing.Color.White;
            ProjectButton.Name = "ProjectButton";
            ProjectButton.Click += NavigationButtonClick;
            // 
            // ProgramButton
            // 
            resources.ApplyResources(ProgramButton, "ProgramButton");
            ProgramButton.ForeColor = System.Drawing.Color.White;
            ProgramButton.Name = "ProgramButton";
            ProgramButton.Click += NavigationButtonClick;
            // 
            // ScheduleButton
            // 
            resources.ApplyResources(ScheduleButton, "ScheduleButton");
            ScheduleButton.ForeColor = System.Drawing.Color.White;
            ScheduleButton.Name = "ScheduleButton";
            ScheduleButton.Click += NavigationButtonClick;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(213, 231, 235);
            Controls.Add(Help_Btn);
            Controls.Add(Config_Btn);
            Controls.Add(panel1);
            Controls.Add(TransmitButton);
            Controls.Add(ProjectButton);
            Controls.Add(ProgramButton);
            Controls.Add(MainPanel);
            Controls.Add(ScheduleButton);
            Controls.Add(StatusBar);
            Controls.Add(TitlePicture);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            KeyPreview = true;
            MaximizeBox = false;
            Name = "MainForm";
            Load += Ctrl_Panel_Load;
            StatusBar.ResumeLayout(false);
            StatusBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(TitlePicture)).EndInit();
            HelpMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
