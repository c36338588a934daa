/*
 * Shows a ContentsMap's playback time in a numeric box limited to 1..File_MaximumTime, and exposes
 * the user's edited value through PlayTime.
 */
using System.ComponentModel;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Edits how long a still picture is shown.
    /// </summary>
    public class PropertyCtrl_Picture : UserControl
    {
        private IContainer components;
        private NumericUpDown Playtime_Numeric;
        private Label label2;

        public PropertyCtrl_Picture(ContentsMap contents)
        {
            InitializeComponent();

            // This must follow InitializeComponent, because SetValue needs Playtime_Numeric and
            // the Maximum set there.
            SetValue(contents);
        }

        public int PlayTime
        {
            // Reads the box, not the ContentsMap, so the result is at least 1.
            get { return (int) Playtime_Numeric.Value; }
        }

        private void SetValue(ContentsMap cm)
        {
            // A non-positive time is replaced by 10 and written back into the ContentsMap.
            // NumericUpDown throws ArgumentOutOfRangeException for values outside
            // 1..File_MaximumTime.
            if (cm.PlaybackTime <= 0)
            {
                cm.PlaybackTime = 10;
            }

            // Only the displayed value is clamped: with a maximum of 600, a stored 900 shows as
            // 600 but stays 900 in the ContentsMap.
            Playtime_Numeric.Value = System.Math.Min(cm.PlaybackTime, Playtime_Numeric.Maximum);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyCtrl_Picture));
            this.label2 = new System.Windows.Forms.Label();
            this.Playtime_Numeric = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.Playtime_Numeric)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // Playtime_Numeric
            // 
            resources.ApplyResources(this.Playtime_Numeric, "Playtime_Numeric");
            this.Playtime_Numeric.Maximum = Settings.Default.File_MaximumTime;
            this.Playtime_Numeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.Playtime_Numeric.Name = "Playtime_Numeric";
            this.Playtime_Numeric.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // PropertyCtrl_Picture
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Playtime_Numeric);
            this.Controls.Add(this.label2);
            this.Name = "PropertyCtrl_Picture";
            ((System.ComponentModel.ISupportInitialize)(this.Playtime_Numeric)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
