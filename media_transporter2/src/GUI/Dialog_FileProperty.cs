/*
 * Shows the details of one source file referenced by a ContentsMap and hosts an editor control for
 * that file's content type. The constructor stores the project, looks up the source and contents
 * files, and colours the top-level labels and text boxes. The Load event then fills the read-only
 * fields and adds the type-specific control to MainPanel. OK copies that control's values back
 * into the map or the source file. Cancel returns the stored result, which only the text-scroll
 * control in multi-layer mode can turn into OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
	/// <summary>
	/// ファイルの詳細情報を表示するダイアログクラス。
	/// </summary>
	public class Dialog_FileProperty : Form
	{
		private Project _myProject;
		private ContentsMap _contentsMap;
		/// <summary>
		/// Set by Init from ids in the map. The code checks it for null before using it, and a null
		/// value turns the dialog into a "-" display that can only be closed.
		/// </summary>
		private SourceFile _sourceFile;
		/// <summary>
		/// Checked for null before its encode state is reset.
		/// </summary>
		private ContentsFile _contentsFile;
		/// <summary>
		/// Created in SetControl for the file's type. It stays null when there is no source file,
		/// for PowerPoint files and for unlisted types. GetStatus and Cancel_Btn_Click pick what to
		/// do from its exact runtime type.
		/// </summary>
		private Control contentsCtrl;
		/// <summary>
		/// Starts as Cancel and is what Cancel_Btn_Click returns as the form's DialogResult.
		/// </summary>
		protected DialogResult _result;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="project">プロジェクト</param>
		public Dialog_FileProperty(Project project, ContentsMap contentsMap)
		{
			_myProject = project;
			_result = DialogResult.Cancel;
			InitializeComponent();
			Init(contentsMap);
			// Must follow InitializeComponent, because it walks the Controls collection that
			// InitializeComponent fills.
			SetBackColor();
		}

		private void Init(ContentsMap cm)
		{
			_contentsMap = cm;
			_sourceFile = _myProject.ContentsFileMgr.GetSourceFile(cm.SourceFileId);
			_contentsFile = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);
		}

		private void SetBackColor()
		{
			// メイン色
			for (int i = 0; i < this.Controls.Count; ++i)
			{
				if (this.Controls[i] is Label)
					((Label)this.Controls[i]).BackColor = Settings.Default.MainControlColor;

				if (this.Controls[i] is TextBox)
					((TextBox)this.Controls[i]).BackColor = Settings.Default.MainControlColor;
			}

			BackColor = Settings.Default.MainControlColor;
		}

		#region コントロールイベント
		/// <summary>
		/// [コントロールイベント]ダイアログロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Dialog_FileProperty_Load(object sender, EventArgs e)
		{
			SetLayout();
			// SetLayout and SetControl can both call SetButtonState. Calling it twice has the same
			// effect as calling it once.
			SetControl();
		}
		#endregion

		#region コントロール
		/// <summary>
		/// ダイアログのコントロール配置
		/// </summary>
		private void SetLayout()
		{
			// ソースファイルが空白
			if (_sourceFile == null)
			{
				// With no source file, every field shows "-" and the dialog becomes close-only.
				// SetControl then returns early, so no editor control is created.
				Text = "-";
				Filename_Txt.Text = "-";
				Path_Txt.Text = "-";
				FileType_Txt.Text = "-";
				Status_Txt.Text = "-";
				Timestamp_Txt.Text = "-";

				SetButtonState();
				return;
			}

			// URLデータ
			if (_sourceFile.Type == ContentsType.WebPage)
			{
				// For web pages, Name holds the URL and Title the page title. The window caption
				// falls back to the URL when the title is empty.
				pathnameLabel.Text = Resources.Label_Url;
				filenameLabel.Text = Resources.Label_WebPageTitle;

				if (string.IsNullOrEmpty(_sourceFile.Title))
					this.Text = _sourceFile.Name;
				else
					this.Text = _sourceFile.Title;
				Filename_Txt.Text = _sourceFile.Title;
				Path_Txt.Text = _sourceFile.Name;
			}
			else
			{
				// Name is a full path here and is split into its parts. For example,
				// "C:\media\a.mp4" shows "a.mp4" as the file name and "C:\media" as the path.
				this.Text = System.IO.Path.GetFileName(_sourceFile.Name);
				Filename_Txt.Text = System.IO.Path.GetFileName(_sourceFile.Name);
				Path_Txt.Text = System.IO.Path.GetDirectoryName(_sourceFile.Name);
			}
			FileType_Txt.Text = GetTypeString();
			Status_Txt.Text = ProgramCtrl.GetEncodeStateString(_myProject, _contentsMap.ContentsId);
			Timestamp_Txt.Text = GetTimestampString();
		}

		private string GetTimestampString()
		{
			// The timestamp is shown only when the contents file exists and its state is Encoded.
			// Otherwise the field shows "-".
			ContentsFile file = _myProject.ContentsFileMgr.GetContentsFile(_contentsMap.ContentsId);
			if (file != null && file.State == EncodeState.Encoded)
				return file.EncodeTimestamp.ToString();
			return "-";
		}

		private string GetTypeString()
		{
			switch (_sourceFile.Type)
			{
				case ContentsType.Video:		// 動画
					return Resources.ProgramCtrl_Type_Video; 
				case ContentsType.Picture:	// 静止画
					return Resources.ProgramCtrl_Type_Picture; 
				case ContentsType.Audio:		// 音楽
					return Resources.ProgramCtrl_Type_Audio; 
				case ContentsType.ScrollPicture:	// ピクチャスクロール
					return Resources.ProgramCtrl_Type_PictureScroll; 
				case ContentsType.Telop:		// テクストスクロール
					return Resources.ProgramCtrl_Type_TextScroll; 
				case ContentsType.WebPage:		// Webページ
					return Resources.ProgramCtrl_Type_WebPage; 
				case ContentsType.PowerPoint:	// パワーポイント
					return Resources.ProgramCtrl_Type_Powerpoint; 
				default:
					return "Unknown"; 
			}
		}

		private void SetControl()
		{
			if (_sourceFile == null)
				return;

			// コンテンツコントロールの設定
			switch (_sourceFile.Type)
			{
				case ContentsType.Video:		// 動画
					// Video and audio controls receive the multi-layer flag. Without multi-layer
					// support these types are close-only, while text scroll and PowerPoint are
					// always close-only.
					contentsCtrl = new PropertyCtrl_Video(_contentsMap, _myProject.Config.MultiLayerSupport);
					if (!_myProject.Config.MultiLayerSupport)
						SetButtonState();
					break;
				case ContentsType.Picture:	// 静止画
					contentsCtrl = new PropertyCtrl_Picture(_contentsMap);
					break;
				case ContentsType.ScrollPicture:	// ピクチャスクロール
					contentsCtrl = new PropertyCtrl_Scroll(_sourceFile);
					break;
				case ContentsType.Telop:		// テキストスクロール
					contentsCtrl = new PropertyCtrl_TextScroll(_myProject, _sourceFile);
					SetButtonState();
					break;
				case ContentsType.Audio:		// 音楽
					contentsCtrl = new PropertyCtrl_Audio(_contentsMap, _myProject.Config.MultiLayerSupport);
					if (!_myProject.Config.MultiLayerSupport)
						SetButtonState();
					break;
				case ContentsType.PowerPoint:	// パワーポイント
					SetButtonState();
					break;
				case ContentsType.WebPage:		// Webページ
					contentsCtrl = new PropertyCtrl_WebPage(_contentsMap, _sourceFile);
					break;
				default:
					break;
			}

			MainPanel.Controls.Add(contentsCtrl);
		}

		// ボタンの状態をセット
		private void SetButtonState()
		{
			// OK is hidden and Cancel is relabelled as a close button, so nothing the user edits
			// can be saved through OK.
			OK_Btn.Visible = false;
			Cancel_Btn.Text = Resources.Button_Close;
		}
		#endregion

		#region ステータス切替
		/// <summary>
		/// [ステータス][再生時間]再生時間を取得
		/// </summary>
		private void GetStatus()
		{
			if (contentsCtrl == null)
				return;

			Type t = contentsCtrl.GetType();

			// 動画
			if (t == typeof(PropertyCtrl_Video))
			{
				PropertyCtrl_Video ctrl = (PropertyCtrl_Video)contentsCtrl;
				// Video, picture, audio and web-page controls all write their play time into the
				// map.
				_contentsMap.PlaybackTime = ctrl.PlayTime;
			}

			// 静止画
			else if (t == typeof(PropertyCtrl_Picture))
			{
				PropertyCtrl_Picture ctrl = (PropertyCtrl_Picture)contentsCtrl;
				_contentsMap.PlaybackTime = ctrl.PlayTime;
			}

			// 音楽
			else if (t == typeof(PropertyCtrl_Audio))
			{
				PropertyCtrl_Audio ctrl = (PropertyCtrl_Audio)contentsCtrl;
				_contentsMap.PlaybackTime = ctrl.PlayTime;
			}

			// ピクチャスクロール
			else if (t == typeof(PropertyCtrl_Scroll))
			{
				PropertyCtrl_Scroll ctrl = (PropertyCtrl_Scroll)contentsCtrl;
				// This cast relies on a ScrollPicture-typed source being a ScrollPictureSource.
				// The speed and background colour go onto the source file itself. The contents
				// file is then reset to None with 0, so the changed scroll is encoded again.
				ScrollPictureSource scp = (ScrollPictureSource)_sourceFile;
				scp.MovingPixelsPerFrame = ctrl.Scrollspeed;
				scp.BackgroundColor = ctrl.BackgroundColor;

				// コンテンツは再エンコードされるように状態を戻す
				if (_contentsFile != null)
				{
					_contentsFile.SetEncodeState(EncodeState.None, 0);
				}
			}

			// Webページ
			else if (t == typeof(PropertyCtrl_WebPage))
			{
				PropertyCtrl_WebPage ctrl = (PropertyCtrl_WebPage)contentsCtrl;
				_contentsMap.PlaybackTime = ctrl.PlayTime;

				// Uses an "as" cast, so the refresh interval is stored only when the source really
				// is a WebPageSource.
				WebPageSource wps = _sourceFile as WebPageSource;
				if (wps != null)
					wps.UpdateInterval = ctrl.RefreshSpan;
			}
		}
		#endregion

		#region コントロールイベント
		/// <summary>
		/// [OKボタン]決定ボタンを押した
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OK_Btn_Click(object sender, EventArgs e)
		{
			// Values are read from the control before the dialog closes, so the caller sees the
			// updated map when it gets OK.
			GetStatus();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// [Cancelボタン]キャンセルボタンを押した
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Cancel_Btn_Click(object sender, EventArgs e)
		{
			// マルチレイヤー効果対応の場合のみ特殊な処理
			if (_myProject.Config.MultiLayerSupport)
			{
				// Only in multi-layer mode, and only for the text-scroll control, can its own
				// Result turn Cancel into OK. When it does, the contents file is reset to None so
				// it is encoded again. In every other case _result stays Cancel.
				if (contentsCtrl != null && contentsCtrl.GetType() == typeof(PropertyCtrl_TextScroll))
				{
					PropertyCtrl_TextScroll ctrl = (PropertyCtrl_TextScroll)contentsCtrl;
					if (ctrl.Result == DialogResult.OK)
					{
						_result = ctrl.Result;
						if (_contentsFile != null)
						{
							_contentsFile.SetEncodeState(EncodeState.None, 0);
						}
					}
				}
			}

			DialogResult = _result;
			Close();
		}
		#endregion

		#region Windowsフォーム デザイナで生成されたコード
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private IContainer components;
		private Button Cancel_Btn;
		private Button OK_Btn;
		private Panel MainPanel;
		private TextBox Path_Txt;
		private Label pathnameLabel;
		private Label label2;
		private TextBox Status_Txt;
		private Label label3;
		private TextBox Timestamp_Txt;
		private Label filenameLabel;
		private TextBox Filename_Txt;
		private TextBox FileType_Txt;
		private Label label5;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true。それ以外の場合は false。</param>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer's component container only when called from Dispose, then lets
			// Form dispose the rest.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Dialog_FileProperty));
			this.Cancel_Btn = new Button();
			this.OK_Btn = new Button();
			this.MainPanel = new Panel();
			this.Path_Txt = new TextBox();
			this.pathnameLabel = new Label();
			this.label2 = new Label();
			this.Status_Txt = new TextBox();
			this.label3 = new Label();
			this.Timestamp_Txt = new TextBox();
			this.filenameLabel = new Label();
			this.Filename_Txt = new TextBox();
			this.FileType_Txt = new TextBox();
			this.label5 = new Label();
			this.SuspendLayout();
			// 
			// Cancel_Btn
			// 
			resources.ApplyResources(this.Cancel_Btn, "Cancel_Btn");
			this.Cancel_Btn.DialogResult = DialogResult.Cancel;
			this.Cancel_Btn.Name = "Cancel_Btn";
			this.Cancel_Btn.UseVisualStyleBackColor = true;
			this.Cancel_Btn.Click += new EventHandler(this.Cancel_Btn_Click);
			// 
			// OK_Btn
			// 
			resources.ApplyResources(this.OK_Btn, "OK_Btn");
			this.OK_Btn.Name = "OK_Btn";
			this.OK_Btn.UseVisualStyleBackColor = true;
			this.OK_Btn.Click += new EventHandler(this.OK_Btn_Click);
			// 
			// MainPanel
			// 
			resources.ApplyResources(this.MainPanel, "MainPanel");
			this.MainPanel.Name = "MainPanel";
			// 
			// Path_Txt
			// 
			resources.ApplyResources(this.Path_Txt, "Path_Txt");
			this.Path_Txt.BackColor = System.Drawing.SystemColors.Control;
			this.Path_Txt.BorderStyle = BorderStyle.None;
			this.Path_Txt.Name = "Path_Txt";
			this.Path_Txt.ReadOnly = true;
			// 
			// pathnameLabel
			// 
			resources.ApplyResources(this.pathnameLabel, "pathnameLabel");
			this.pathnameLabel.Name = "pathnameLabel";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// Status_Txt
			// 
			resources.ApplyResources(this.Status_Txt, "Status_Txt");
			this.Status_Txt.BackColor = System.Drawing.SystemColors.Control;
			this.Status_Txt.BorderStyle = BorderStyle.None;
			this.Status_Txt.Name = "Status_Txt";
			this.Status_Txt.ReadOnly = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// Timestamp_Txt
			// 
			resources.ApplyResources(this.Timestamp_Txt, "Timestamp_Txt");
			this.Timestamp_Txt.BackColor = System.Drawing.SystemColors.Control;
			this.Timestamp_Txt.BorderStyle = BorderStyle.None;
			this.Timestamp_Txt.Name = "Timestamp_Txt";
			this.Timestamp_Txt.ReadOnly = true;
			// 
			// filenameLabel
			// 
			resources.ApplyResources(this.filenameLabel, "filenameLabel");
			this.filenameLabel.Name = "filenameLabel";
			// 
			// Filename_Txt
			// 
			resources.ApplyResources(this.Filename_Txt, "Filename_Txt");
			this.Filename_Txt.BackColor = System.Drawing.SystemColors.Control;
			this.Filename_Txt.BorderStyle = BorderStyle.None;
			this.Filename_Txt.Name = "Filename_Txt";
			this.Filename_Txt.ReadOnly = true;
			// 
			// FileType_Txt
			// 
			resources.ApplyResources(this.FileType_Txt, "FileType_Txt");
			this.FileType_Txt.BackColor = System.Drawing.SystemColors.Control;
			this.FileType_Txt.BorderStyle = BorderStyle.None;
			this.FileType_Txt.Name = "FileType_Txt";
			this.FileType_Txt.ReadOnly = true;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// Dialog_FileProperty
			// 
			this.AcceptButton = this.OK_Btn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.Cancel_Btn;
			this.ControlBox = false;
			this.Controls.Add(this.FileType_Txt);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.filenameLabel);
			this.Controls.Add(this.Filename_Txt);
			this.Controls.Add(this.Timestamp_Txt);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Status_Txt);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pathnameLabel);
			this.Controls.Add(this.Path_Txt);
			this.Controls.Add(this.MainPanel);
			this.Controls.Add(this.OK_Btn);
			this.Controls.Add(this.Cancel_Btn);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Dialog_FileProperty";
			this.ShowInTaskbar = false;
			this.Load += new EventHandler(this.Dialog_FileProperty_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
