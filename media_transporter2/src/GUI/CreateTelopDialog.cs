/*
 * Provides a modal Windows Forms dialog that creates a new telop file in the project directory or
 * rewrites an existing one. The user enters a name, picks an installed font (optionally narrowed
 * by a comma-separated settings list), text and background colors and one of three scroll speeds,
 * and types single-line text. Changes to the text, font or text color call drawPreview, which
 * sizes a font to the preview height, measures the text, widens the preview box to fit and draws
 * into a fresh bitmap. If the font cannot be built, a red warning is shown and OK is disabled. On
 * OK a TelopInfo built from the controls is saved, its path is exposed through SavedPath, and the
 * chosen colors are written back to the project config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    public class CreateTelopDialog : Form
    {
        /// <summary>
        /// Supplies the default colors, the directory for new files and the source list used for
        /// the duplicate check, and receives the chosen colors on OK.
        /// </summary>
        private readonly Project _project;
        /// <summary>
        /// Zero until the first drawPreview records the preview box's initial width; the preview is
        /// never narrowed below that value.
        /// </summary>
        private int _defaultPreviewWidth;
        /// <summary>
        /// Set only when an existing file loaded; null means create mode, and in edit mode it is
        /// both the save target and the reason a duplicate match is allowed.
        /// </summary>
        private string _updatePath;

        private IContainer components;
        private Label label_telopname;
        private TextBox textBox_telopname;
        private Label label_font;
        private ComboBox comboBox_font;
        private Label label_textcolor;
        private Label label_backcolor;
        private ComboBox comboBox_speed;
        private Label label_speed;
        private TextBox telopDataTextbox;
        private Label label_telopdata;
        private Label label_preview;
        private Button button_ok;
        private Button button_cancel;
        private Button button_textcolor;
        private Button button_backcolor;
        private PictureBox pictureBox_Preview;
        private Panel panel_preview;

        /// <summary>
        /// Null until OK saves; then the full path that was written.
        /// </summary>
        public string SavedPath { get; set; }

        /// <summary>
        /// Runs the plain constructor first, so the font and speed lists already exist; if the path
        /// is empty or fails to load, the dialog stays in create mode with defaults.
        /// </summary>
        public CreateTelopDialog(Project project, string path) : this(project)
        {
            TelopInfo info;
            if (string.IsNullOrEmpty(path) || (info = TelopInfo.LoadFromFile(path)) == null)
            {
                return;
            }

            Text = Resources.Telop_Title_Update;
            _updatePath = path;

            textBox_telopname.Text = Path.GetFileNameWithoutExtension(path);
            // The name is locked because the save target is _updatePath, not the name box.
            textBox_telopname.Enabled = false;

            // フォント
            if (comboBox_font.Items.Contains(info.FontName))
            {
                // Selecting the item fires comboBox_font_SelectedIndexChanged and a preview; a
                // font missing from the list clears the selection, and OK stays disabled until the
                // user picks one.
                comboBox_font.SelectedItem = info.FontName;
            }
            else
            {
                // 未使用
                comboBox_font.SelectedIndex = -1;
            }

            // 色
            button_textcolor.BackColor = info.ForegroundColor;
            // The chained assignment keeps the preview background in step with the button.
            button_backcolor.BackColor = pictureBox_Preview.BackColor = info.BackgroundColor;

            // 速度
            int speed = info.MovingPixelsPerFrame;
            // Maps the stored pixels-per-frame back to a combo index; button_ok_Click does the
            // reverse with GetScrollSpeed.
            comboBox_speed.SelectedIndex = TelopInfo.GetScrollComboIndex(speed);

            // Set last so its TextChanged handler redraws and re-evaluates OK after font, colors
            // and speed are in place.
            telopDataTextbox.Text = info.Text;
        }

        /// <summary>
        /// Cleared when drawPreview cannot build the font or brush; both text handlers check it
        /// before enabling OK.
        /// </summary>
        private bool _selectedCollectFont = true;

        public CreateTelopDialog(Project project)
        {
            InitializeComponent();

            BackColor = Settings.Default.MainControlColor;

            _project = project;

            Text = Resources.Telop_Title;
            label_telopname.Text = Resources.Telop_Telop_Name;
            label_font.Text = Resources.Telop_Font;
            label_speed.Text = Resources.Telop_Speed;
            label_textcolor.Text = Resources.Telop_Text_Color;
            label_backcolor.Text = Resources.Telop_Back_Color;
            label_telopdata.Text = Resources.Telop_Data;
            label_preview.Text = Resources.Telop_Preview;
            button_ok.Text = Resources.Button_OK;
            // OK becomes enabled only through drawPreview or the text handlers, once both the name
            // and the telop text are non-empty.
            button_ok.Enabled = false;
            button_cancel.Text = Resources.Button_Cancel;

            // DropDownList allows only listed fonts and speeds to be chosen.
            comboBox_font.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_speed.DropDownStyle = ComboBoxStyle.DropDownList;

            button_textcolor.BackColor = project.Config.TextScrollTextColor;
            button_backcolor.BackColor = project.Config.TextScrollBGColor;
            // The text color is applied only when the preview is drawn; the background is the
            // picture box's own color.
            pictureBox_Preview.BackColor = button_backcolor.BackColor;

            // The same limit also sets the width of the measuring bitmap in drawPreview.
            telopDataTextbox.MaxLength = Settings.Default.TelopTextMaxLength;

            InstalledFontCollection col = new InstalledFontCollection();
            List<FontFamily> fflist = new List<FontFamily>(col.Families);
            var fontList = Settings.Default.TelopFontList;
            if (!string.IsNullOrEmpty(fontList))
            {
                // Names must match FontFamily.Name exactly, with no trimming: "Arial, Meiryo"
                // yields " Meiryo", which matches nothing.
                var newList = fontList.Split(',').ToList();
                var limitedFF = fflist.Where(ff => newList.Contains(ff.Name));
                // If no configured name is installed, the full installed list is kept.
                if (limitedFF != null && limitedFF.Count() > 0)
                {
                    // リスト指定ありの場合
                    fflist = limitedFF.ToList();
                }
            }
            foreach (FontFamily ff in fflist)
            {
                comboBox_font.Items.Add(ff.Name);
            }
            // FindString is a prefix match and returns -1 when nothing matches, leaving no font
            // selected; the resulting SelectedIndexChanged returns early or draws with empty text,
            // so OK stays disabled.
            comboBox_font.SelectedIndex = comboBox_font.FindString(SystemInformation.MenuFont.Name);
            comboBox_speed.Items.Add(Resources.Telop_Speed_High);
            comboBox_speed.Items.Add(Resources.Telop_Speed_Medium);
            comboBox_speed.Items.Add(Resources.Telop_Speed_Low);
            // Default is the medium speed; the item order must match the indices used by
            // TelopInfo.GetScrollSpeed and GetScrollComboIndex.
            comboBox_speed.SelectedIndex = 1;

            SavedPath = null;
        }

        /// <summary>
        /// Draws the string into the whole visible clip rectangle of g with antialiasing; drawing
        /// errors are only written to the console.
        /// </summary>
        private void DrawString2HCenter(Graphics g, string str, Font font, SolidBrush sb, float x, float y)
        {
            try
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.DrawString(str, font, sb, g.VisibleClipBounds);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("{0}", ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the preview image. The font's em size is chosen so one line spans the preview
        /// height: with height 40, em height 2048 and line spacing 2355, 40*2048/2355 is 34 px
        /// after integer division.
        /// </summary>
        private void drawPreview()
        {
            SolidBrush sb = null;
            Font font = null;

            string displayText = telopDataTextbox.Text;
            try
            {
                // The FontFamily constructor throws for a name that cannot be used, and a null
                // SelectedItem throws too; both lead to the catch below.
                using (var ff = new FontFamily(comboBox_font.SelectedItem.ToString()))
                {
                    if (ff.GetLineSpacing(FontStyle.Regular) != 0)
                    {
                        int calcFontSize = pictureBox_Preview.Height * ff.GetEmHeight(FontStyle.Regular) / ff.GetLineSpacing(FontStyle.Regular);
                        font = new Font(comboBox_font.SelectedItem.ToString(), calcFontSize, GraphicsUnit.Pixel);
                    }
                    else
                    {
                        // フォールバック
                        font = new Font(comboBox_font.SelectedItem.ToString(), pictureBox_Preview.Height, GraphicsUnit.Pixel);
                    }
                }
                sb = new SolidBrush(button_textcolor.BackColor);
                _selectedCollectFont = true;
                // Reaching this point means the font and brush were built, so OK depends only on
                // both text boxes being non-empty.
                button_ok.Enabled = telopDataTextbox.TextLength > 0 && textBox_telopname.TextLength > 0;
            }
            catch (Exception)
            {
                _selectedCollectFont = false;
                button_ok.Enabled = false;
            }

            try
            {
                if (!_selectedCollectFont)
                {
                    // Falls back to a red warning message drawn in the telop text box's own font.
                    sb = new SolidBrush(Color.Red);
                    // 使用できないフォント
                    displayText = Resources.Telop_Unuseable_Font;
                    // 規定のフォントに戻す
                    font = new Font(telopDataTextbox.Font.Name, telopDataTextbox.Font.Size);

                    System.Console.WriteLine("Un used font {0}", comboBox_font.SelectedItem);
                }

                // The layout box is wide enough to keep the whole string on one line: height 40
                // and max length 100 allow 12000 px.
                SizeF size = new SizeF();
                using (
                    Bitmap bmp =
                        new Bitmap(pictureBox_Preview.Height * Settings.Default.TelopTextMaxLength * 3,
                            pictureBox_Preview.Height))
                using (var g = Graphics.FromImage(bmp))
                {
                    size = g.MeasureString(displayText, font,
                        new SizeF(pictureBox_Preview.Height * Settings.Default.TelopTextMaxLength * 3,
                            pictureBox_Preview.Height));
                }

                if (_defaultPreviewWidth == 0)
                {
                    // Captures the designer width once, before the box is resized below.
                    _defaultPreviewWidth = pictureBox_Preview.Width;
                }
                // A default width of 300 with a measured width of 512.6 gives 513; short text
                // keeps 300.
                pictureBox_Preview.Width = Math.Max(_defaultPreviewWidth, (int) size.Width + 1);

                // A new Bitmap is 32bpp ARGB and starts transparent, so the picture box BackColor
                // shows through around the text.
                Bitmap bmp2 = new Bitmap(pictureBox_Preview.Width, pictureBox_Preview.Height);
                using (var g2 = Graphics.FromImage(bmp2))
                {
                    g2.TextRenderingHint =  System.Drawing.Text.TextRenderingHint.AntiAlias;

                    DrawString2HCenter(g2, displayText, font, sb, size.Width, pictureBox_Preview.Height);
                }
                pictureBox_Preview.Image = bmp2;
            }
            catch (Exception)
            {
                button_ok.Enabled = false;
            }
            finally
            {
                sb.Dispose();
                font.Dispose();
            }
        }

        /// <summary>
        /// New telops go to ProjectDirectory/name.telop; edits overwrite _updatePath.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            string filename = string.IsNullOrEmpty(_updatePath) ? Path.Combine(_project.ProjectDirectory, textBox_telopname.Text + ".telop") : _updatePath;

            // The culture-sensitive, case-sensitive compare checks the path against each source
            // entry's Name; a match blocks only create mode.
            if (_project.ContentsFileMgr.SourceFiles.Where(list => string.Compare(list.Name, filename) == 0).Any())
            {
                if (string.IsNullOrEmpty(_updatePath))
                {
                    MessageBox.Show(Resources.Telop_DuplicateNameMessage, Resources.MsgBox_Title_Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    return;
                }
            }
            TelopInfo info = new TelopInfo
            {
                FontName = comboBox_font.SelectedItem as string,
                Text = telopDataTextbox.Text,
                ForegroundColor = button_textcolor.BackColor,
                BackgroundColor = button_backcolor.BackColor,
                MovingPixelsPerFrame = TelopInfo.GetScrollSpeed(comboBox_speed.SelectedIndex)
            };
            info.SaveToFile(filename);

            // Setting DialogResult closes the modal dialog once this handler returns, so SavedPath
            // is still set before the caller resumes.
            DialogResult = DialogResult.OK;
            SavedPath = filename;

            //設定保存
            _project.Config.TextScrollTextColor = button_textcolor.BackColor;
            _project.Config.TextScrollBGColor = button_backcolor.BackColor;

            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void button_textcolor_Click(object sender, EventArgs e)
        {
            // The color dialog starts at the current color; on OK the preview is redrawn because
            // the text color is baked into the bitmap.
            using (var cd = new ColorDialog())
            {
                cd.Color = button_textcolor.BackColor;
                var result = cd.ShowDialog();
                if (DialogResult.OK == result)
                {
                    button_textcolor.BackColor = cd.Color;
                    drawPreview();
                }
            }
        }

        private void button_backcolor_Click(object sender, EventArgs e)
        {
            using (var cd = new ColorDialog())
            {
                cd.Color = button_backcolor.BackColor;
                var result = cd.ShowDialog();
                if (DialogResult.OK == result)
                {
                    // No redraw is needed, because the bitmap is transparent behind the text.
                    button_backcolor.BackColor = cd.Color;
                    pictureBox_Preview.BackColor = cd.Color;
                }
            }
        }

        /// <summary>
        /// Removes invalid file-name characters that bypass the key filter, such as pasted text:
        /// "a:b" becomes "ab". Reassigning Text fires this handler again, and the second pass finds
        /// nothing to strip.
        /// </summary>
        private void textBox_telopname_TextChanged(object sender, EventArgs e)
        {
            char[] splitCharacters = Path.GetInvalidFileNameChars();
            // 入力不可文字を取り除く
            if (textBox_telopname.Text.IndexOfAny(splitCharacters) >= 0)
            {
                string replacedString = textBox_telopname.Text;
                foreach (char ch in splitCharacters)
                {
                    replacedString = replacedString.Replace(new string(ch, 1), "");
                }

                textBox_telopname.Text = replacedString;
            }

            // OK also requires a selected font and a successful last preview.
            button_ok.Enabled = telopDataTextbox.TextLength > 0 && textBox_telopname.TextLength > 0 && _selectedCollectFont && -1 != comboBox_font.SelectedIndex;
        }

        private void telopDataTextbox_TextChanged(object sender, EventArgs e)
        {
            // Strips CR and LF, for example from pasted text, and moves the caret to the end; each
            // assignment re-enters this handler, and the nested call finishes the cleanup.
            if (telopDataTextbox.Text.Contains("\r") || telopDataTextbox.Text.Contains("\n"))
            {
                telopDataTextbox.Text = telopDataTextbox.Text.Replace("\r", "");
                telopDataTextbox.Text = telopDataTextbox.Text.Replace("\n", "");
                telopDataTextbox.Select(telopDataTextbox.TextLength, 0);
            }

            // With no font selected there is no preview, and the OK state is left unchanged.
            if (-1 == comboBox_font.SelectedIndex)
            {
                return;
            }

            button_ok.Enabled = telopDataTextbox.TextLength > 0 && textBox_telopname.TextLength > 0 && _selectedCollectFont;
            drawPreview();
        }


        /// <summary>
        /// Shared KeyPress handler for both text boxes; Enter is swallowed in both.
        /// </summary>
        private void TextBox_KeyPressed(object sender, KeyPressEventArgs e)
        {
            var textBox = sender as TextBox;

            // Enterは受け付けない
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                e.Handled = true;
                return;
            }

            if (textBox != null)
            {
                // The sender is told apart by control name.
                if (textBox.Name == textBox_telopname.Name)
                {
                    // 禁則文字は入力させない
                    char[] splitCharacters = Path.GetInvalidFileNameChars();
                    // Invalid characters include control codes, so the >= ' ' test keeps Backspace
                    // (code 8) and Ctrl shortcuts working.
                    if (splitCharacters.Contains(e.KeyChar) && e.KeyChar >= ' ')
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void comboBox_font_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns when the selection is cleared, for example by the edit constructor.
            if (-1 == comboBox_font.SelectedIndex)
            {
                return;
            }

            drawPreview();
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from localized resources and wires every event handler; the
        /// constructor then overrides the label and button texts.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateTelopDialog));
            this.label_telopname = new System.Windows.Forms.Label();
            this.textBox_telopname = new System.Windows.Forms.TextBox();
            this.label_font = new System.Windows.Forms.Label();
            this.comboBox_font = new System.Windows.Forms.ComboBox();
            this.label_textcolor = new System.Windows.Forms.Label();
            this.label_backcolor = new System.Windows.Forms.Label();
            this.comboBox_speed = new System.Windows.Forms.ComboBox();
            this.label_speed = new System.Windows.Forms.Label();
            this.telopDataTextbox = new System.Windows.Forms.TextBox();
            this.label_telopdata = new System.Windows.Forms.Label();
            this.label_preview = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_textcolor = new System.Windows.Forms.Button();
            this.button_backcolor = new System.Windows.Forms.Button();
            this.pictureBox_Preview = new System.Windows.Forms.PictureBox();
            this.panel_preview = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Preview)).BeginInit();
            this.panel_preview.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_telopname
            // 
            resources.ApplyResources(this.label_telopname, "label_telopname");
            this.label_telopname.Name = "label_telopname";
            // 
            // textBox_telopname
            // 
            resources.ApplyResources(this.textBox_telopname, "textBox_telopname");
            this.textBox_telopname.Name = "textBox_telopname";
            this.textBox_telopname.TextChanged += new System.EventHandler(this.textBox_telopname_TextChanged);
            this.textBox_telopname.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPressed);
            // 
            // label_font
            // 
            resources.ApplyResources(this.label_font, "label_font");
            this.label_font.Name = "label_font";
            // 
            // comboBox_font
            // 
            resources.ApplyResources(this.comboBox_font, "comboBox_font");
            this.comboBox_font.FormattingEnabled = true;
            this.comboBox_font.Name = "comboBox_font";
            this.comboBox_font.SelectedIndexChanged += new System.EventHandler(this.comboBox_font_SelectedIndexChanged);
            // 
            // label_textcolor
            // 
            resources.ApplyResources(this.label_textcolor, "label_textcolor");
            this.label_textcolor.Name = "label_textcolor";
            // 
            // label_backcolor
            // 
            resources.ApplyResources(this.label_backcolor, "label_backcolor");
            this.label_backcolor.Name = "label_backcolor";
            // 
            // comboBox_speed
            // 
            resources.ApplyResources(this.comboBox_speed, "comboBox_speed");
            this.comboBox_speed.FormattingEnabled = true;
            this.comboBox_speed.Name = "comboBox_speed";
            // 
            // label_speed
            // 
            resources.ApplyResources(this.label_speed, "label_speed");
            this.label_speed.Name = "label_speed";
            // 
            // telopDataTextbox
            // 
            resources.ApplyResources(this.telopDataTextbox, "telopDataTextbox");
            this.telopDataTextbox.Name = "telopDataTextbox";
            this.telopDataTextbox.TextChanged += new System.EventHandler(this.telopDataTextbox_TextChanged);
            this.telopDataTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPressed);
            // 
            // label_telopdata
            // 
            resources.ApplyResources(this.label_telopdata, "label_telopdata");
            this.label_telopdata.Name = "label_telopdata";
            // 
            // label_preview
            // 
            resources.ApplyResources(this.label_preview, "label_preview");
            this.label_preview.Name = "label_preview";
            // 
            // button_ok
            // 
            resources.ApplyResources(this.button_ok, "button_ok");
            this.button_ok.Name = "button_ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_textcolor
            // 
            resources.ApplyResources(this.button_textcolor, "button_textcolor");
            this.button_textcolor.BackColor = System.Drawing.Color.Black;
            this.button_textcolor.Name = "button_textcolor";
            this.button_textcolor.UseVisualStyleBackColor = false;
            this.button_textcolor.Click += new System.EventHandler(this.button_textcolor_Click);
            // 
            // button_backcolor
            // 
            resources.ApplyResources(this.button_backcolor, "button_backcolor");
            this.button_backcolor.BackColor = System.Drawing.Color.White;
            this.button_backcolor.Name = "button_backcolor";
            this.button_backcolor.UseVisualStyleBackColor = false;
            this.button_backcolor.Click += new System.EventHandler(this.button_backcolor_Click);
            // 
            // pictureBox_Preview
            // 
            resources.ApplyResources(this.pictureBox_Preview, "pictureBox_Preview");
            this.pictureBox_Preview.BackColor = System.Drawing.Color.White;
            this.pictureBox_Preview.Name = "pictureBox_Preview";
            this.pictureBox_Preview.TabStop = false;
            // 
            // panel_preview
            // 
            resources.ApplyResources(this.panel_preview, "panel_preview");
            this.panel_preview.Controls.Add(this.pictureBox_Preview);
            this.panel_preview.Name = "panel_preview";
            // 
            // CreateTelopDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.button_cancel;
            this.ControlBox = false;
            this.Controls.Add(this.panel_preview);
            this.Controls.Add(this.button_backcolor);
            this.Controls.Add(this.button_textcolor);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.label_preview);
            this.Controls.Add(this.label_telopdata);
            this.Controls.Add(this.telopDataTextbox);
            this.Controls.Add(this.comboBox_speed);
            this.Controls.Add(this.label_speed);
            this.Controls.Add(this.label_backcolor);
            this.Controls.Add(this.label_textcolor);
            this.Controls.Add(this.comboBox_font);
            this.Controls.Add(this.label_font);
            this.Controls.Add(this.textBox_telopname);
            this.Controls.Add(this.label_telopname);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CreateTelopDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Preview)).EndInit();
            this.panel_preview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
