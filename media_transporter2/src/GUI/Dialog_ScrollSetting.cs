/*
 * Collects two values for new picture-scroll items: a speed picked from three fixed entries and a
 * background colour picked through the standard colour dialog. The caller reads Speed and BGColor
 * after ShowDialog returns OK. The colour is stored only as the colour button's BackColor, and
 * SetColor keeps the hex label beside it in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Asks for the scroll speed and background colour of new picture-scroll items before their
    /// pictures are chosen.
    /// </summary>
    public class Dialog_ScrollSetting : Form
    {
        private Label Speed_Label;
        private ComboBox ScrollSpeed_Combo;
        private Label Color_Label;
        private Button Color_Btn;
        private Label ColorInfoTxt;
        private Button OK_Btn;
        private Button Cancel_Btn;

        public Dialog_ScrollSetting()
        {
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
            // The items are High, Medium, Low, in the index order TelopInfo.GetScrollSpeed reads.
            ScrollSpeed_Combo.Items.Add(Resources.Telop_Speed_High);
            ScrollSpeed_Combo.Items.Add(Resources.Telop_Speed_Medium);
            ScrollSpeed_Combo.Items.Add(Resources.Telop_Speed_Low);
            // Medium is preselected, so Speed has a value even if the user never opens the list.
            ScrollSpeed_Combo.SelectedIndex = 1;
            // Starts with black, so BGColor is black and the label reads #000000 unless the user
            // picks another colour.
            SetColor(Color.Black);
        }

        /// <summary>
        /// Pixels per frame of the chosen speed.
        /// </summary>
        public int Speed
        {
            // With the DropDownList style the user can only pick one of the three items added in
            // the constructor.
            get { return TelopInfo.GetScrollSpeed(ScrollSpeed_Combo.SelectedIndex); }
        }

        public Color BGColor
        {
            // The button's BackColor is the only stored copy of the chosen colour.
            get { return Color_Btn.BackColor; }
        }

        private void SetColor(Color color)
        {
            Color_Btn.BackColor = color;
            // Alpha is dropped and each channel becomes two upper-case hex digits. For example,
            // R=255, G=128, B=0 gives "#FF8000".
            ColorInfoTxt.Text = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private void Color_Btn_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                // The colour dialog opens on the current colour, so OK without a change keeps it.
                dlg.Color = Color_Btn.BackColor;
                // Cancelling the colour dialog keeps the previous colour.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    SetColor(dlg.Color);
                }
            }
        }

        private void InitializeComponent()
        {
            this.Speed_Label = new Label();
            this.ScrollSpeed_Combo = new ComboBox();
            this.Color_Label = new Label();
            this.Color_Btn = new Button();
            this.ColorInfoTxt = new Label();
            this.OK_Btn = new Button();
            this.Cancel_Btn = new Button();
            this.SuspendLayout();
            // 
            // Speed_Label
            // 
            this.Speed_Label.Location = new Point(12, 15);
            this.Speed_Label.Name = "Speed_Label";
            this.Speed_Label.Size = new Size(110, 20);
            this.Speed_Label.Text = Resources.Telop_Speed;
            // 
            // ScrollSpeed_Combo
            // 
            this.ScrollSpeed_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ScrollSpeed_Combo.Location = new Point(128, 12);
            this.ScrollSpeed_Combo.Name = "ScrollSpeed_Combo";
            this.ScrollSpeed_Combo.Size = new Size(120, 20);
            // 
            // Color_Label
            // 
            this.Color_Label.Location = new Point(12, 48);
            this.Color_Label.Name = "Color_Label";
            this.Color_Label.Size = new Size(110, 20);
            this.Color_Label.Text = Resources.Telop_Back_Color;
            // 
            // Color_Btn
            // 
            this.Color_Btn.Location = new Point(128, 44);
            this.Color_Btn.Name = "Color_Btn";
            this.Color_Btn.Size = new Size(40, 23);
            this.Color_Btn.UseVisualStyleBackColor = false;
            this.Color_Btn.Click += new EventHandler(this.Color_Btn_Click);
            // 
            // ColorInfoTxt
            // 
            this.ColorInfoTxt.Location = new Point(176, 48);
            this.ColorInfoTxt.Name = "ColorInfoTxt";
            this.ColorInfoTxt.Size = new Size(72, 20);
            // 
            // OK_Btn
            // 
            this.OK_Btn.DialogResult = DialogResult.OK;
            this.OK_Btn.Location = new Point(92, 84);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new Size(75, 23);
            this.OK_Btn.Text = Resources.Button_OK;
            this.OK_Btn.UseVisualStyleBackColor = true;
            // 
            // Cancel_Btn
            // 
            this.Cancel_Btn.DialogResult = DialogResult.Cancel;
            this.Cancel_Btn.Location = new Point(173, 84);
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.Size = new Size(75, 23);
            this.Cancel_Btn.Text = Resources.Button_Cancel;
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            // 
            // Dialog_ScrollSetting
            // 
            this.AcceptButton = this.OK_Btn;
            this.CancelButton = this.Cancel_Btn;
            this.ClientSize = new Size(260, 119);
            this.Controls.Add(this.Speed_Label);
            this.Controls.Add(this.ScrollSpeed_Combo);
            this.Controls.Add(this.Color_Label);
            this.Controls.Add(this.Color_Btn);
            this.Controls.Add(this.ColorInfoTxt);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_ScrollSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resources.PictureScroll;
            this.ResumeLayout(false);
        }
    }
}
