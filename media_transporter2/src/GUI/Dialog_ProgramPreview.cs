/*
 * Shows a scaled-down still preview of a program's screen layout, with one picture box for each
 * enabled, non-audio layer. The constructor picks a scale divisor from the layout size and sizes
 * the form. On load, a BackgroundWorker walks the layers, computes each scaled rectangle and takes
 * a thumbnail from the first item of the matching playlist, filling _layoutList. When the worker
 * completes, the UI thread turns that list into picture boxes and restores the title. The close
 * handler either cancels a worker that is still running or disposes every gathered thumbnail and
 * picture box.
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
    public class Dialog_ProgramPreview : Form
    {
        private Project _myProject;
        private ContentsProgram _myProgram;
        /// <summary>
        /// Holds one entry per enabled, non-audio layer, in layer order; it is filled on the worker
        /// thread and read on the UI thread only after the worker has completed.
        /// </summary>
        private List<ThumbnailLayout> _layoutList;
        private BackgroundWorker _myBgWorker;
        /// <summary>
        /// Applied to both layout and layer coordinates; it is set in the constructor, before the
        /// worker reads it.
        /// </summary>
        private int _scaleDivisor;
        private IContainer components;

        public Dialog_ProgramPreview(Project project, ContentsProgram program)
        {
            _myProject = project;
            _myProgram = program;
            _layoutList = new List<ThumbnailLayout>();
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
            this.Text = _myProgram.Name;
            SetFormSize();
        }

        /// <summary>
        /// Both dimensions are checked so portrait layouts match too: 1920x1080 or 1080x1920 gives
        /// 3 (client 640x360), 1280x720 gives 2 (640x360), and any other size such as 1024x768
        /// gives 4 (256x192); the integer division truncates, so 1366/4 is 341.
        /// </summary>
        private void SetFormSize()
        {
            int pWidth = _myProgram.Layout.Width;
            int pHeight = _myProgram.Layout.Height;

            if (pWidth == 1920 || pHeight == 1920)
            {
                _scaleDivisor = 3;
            }
            else if (pWidth == 1280 || pHeight == 1280)
            {
                _scaleDivisor = 2;
            }
            else
            {
                _scaleDivisor = 4;
            }
            this.ClientSize = new Size(_myProgram.Layout.Width / _scaleDivisor, _myProgram.Layout.Height / _scaleDivisor);
        }

        private void Dialog_ProgramPreview_Load(object sender, EventArgs e)
        {
            // The wait message stays as the title until the completed handler sets the program
            // name again.
            this.Text = Resources.ProgramCtrl_ThumbnailWaitMsg;

            _myBgWorker = new BackgroundWorker();
            // CancelAsync in the close handler throws InvalidOperationException unless
            // cancellation support is switched on.
            _myBgWorker.WorkerSupportsCancellation = true;
            _myBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _myBgWorker.DoWork += new DoWorkEventHandler(GetLayoutImageInfo);
            _myBgWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on the UI thread after GetLayoutImageInfo has returned, so it can safely build
        /// controls from _layoutList.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A close during gathering leaves the thumbnails to be released here.
            if (_myBgWorker.CancellationPending)
            {
                // Null event args are acceptable here because the close handler reads neither of
                // its arguments.
                Dialog_ProgramPreview_FormClosed(this, null);
                return;
            }
            SetLayerPanel();
            this.Text = _myProgram.Name;
        }

        /// <summary>
        /// Entries without a thumbnail still get a black box. Controls added earlier stay in front
        /// of later ones, so where layers overlap, the lower-index layer shows on top.
        /// </summary>
        private void SetLayerPanel()
        {
            bool hasNull = false;

            foreach (ThumbnailLayout tl in _layoutList)
            {
                tl.pictureBox = new PictureBox();
                tl.pictureBox.Location = tl.layerPosition;
                tl.pictureBox.Size = tl.layerSize;
                tl.pictureBox.BackColor = Color.Black;
                tl.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;

                if (tl.thumbnail == null)
                {
                    hasNull = true;
                    this.Controls.Add(tl.pictureBox);
                }
                else
                {
                    // RotateFlip changes the thumbnail bitmap itself: Right turns it a quarter
                    // clockwise and Left a quarter counter-clockwise, while the box keeps the
                    // layer's scaled size.
                    if (_myProgram.Layout.ScreenDirection == Direction.Right)
                    {
                        tl.thumbnail.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                    else if (_myProgram.Layout.ScreenDirection == Direction.Left)
                    {
                        tl.thumbnail.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }

                    tl.pictureBox.Image = tl.thumbnail;
                    this.Controls.Add(tl.pictureBox);
                }
            }

            // The warning appears only when at least one layer has no thumbnail, and the dialog's
            // SkipConfirm value is written back into the setting that suppresses it.
            if (hasNull && !Settings.Default.SkipWarningProgramPreview)
            {
                using (Dialog_ProgramPreviewConfirm dlg = new Dialog_ProgramPreviewConfirm())
                {
                    dlg.ShowDialog();
                    Settings.Default.SkipWarningProgramPreview = dlg.SkipConfirm;
                }
            }
        }

        /// <summary>
        /// Worker-thread body; it creates no controls, only fills _layoutList, and checks for
        /// cancellation before each layer.
        /// </summary>
        private void GetLayoutImageInfo(object sender, DoWorkEventArgs e)
        {
            ScreenLayout layout = _myProgram.Layout;

            int cnt = layout.Layers.Count();
            for (int i = 0; i < cnt; i++)
            {
                if (_myBgWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                ContentsLayer layer = layout.Layers[i];

                if (layer.Enabled == false)
                    continue;

                // Audio-capable layers have no picture, so they get no entry at all rather than a
                // black box.
                if ((layer.SupportedContentsTypes & ContentsLayerTypeFlags.Audio) != 0)
                {
                    continue;
                }

                ThumbnailLayout tl = new ThumbnailLayout();
                tl.layerResizeMode = layer.ResizeMode;

                decimal a, b, x, y;
                // Decimal division with Ceiling rounds up instead of truncating: a layer 1000 wide
                // at divisor 3 becomes 334, and a StartPosX of 100 becomes 34.
                a = Math.Ceiling((decimal)layer.Width / (decimal)_scaleDivisor);
                b = Math.Ceiling((decimal)layer.Height / (decimal)_scaleDivisor);
                x = Math.Ceiling((decimal)layer.StartPosX / (decimal)_scaleDivisor);
                y = Math.Ceiling((decimal)layer.StartPosY / (decimal)_scaleDivisor);
                tl.layerSize = new Size((int)a, (int)b);
                tl.layerPosition = new Point((int)x, (int)y);

                // Only the first item of the playlist at the layer's index is previewed, so
                // playlist i must belong to layer i and hold at least one item.
                ContentsMap cm = _myProgram.Playlists[i].Items[0];
                SourceFile sf = _myProject.ContentsFileMgr.GetSourceFile(cm.SourceFileId);
                ContentsFile cf = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);
                Image image = null;
                // Content that is missing or not yet encoded gets no image, which SetLayerPanel
                // then shows as a black box.
                if (cf != null && 
                    cf.State == EncodeState.Encoded)
                {
                    // An exception while reading a thumbnail is swallowed and leaves image null,
                    // so one bad file does not stop the remaining layers.
                    try
                    {
                        // Any other source type leaves image null.
                        switch (sf.Type)
                        {
                            case ContentsType.Picture:
                            case ContentsType.WebPage:
                                image = GetImage_StillImage(cm);
                                break;
                            case ContentsType.Video:
                                image = GetImage_Video(sf, cm);
                                break;
                            case ContentsType.PowerPoint:
                                image = GetImage_Powerpoint(cm);
                                break;
                            case ContentsType.Telop:
                            case ContentsType.ScrollPicture:
                                image = GetImage_Scroll(cm);
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
                tl.thumbnail = image;
                _layoutList.Add(tl);
            }
        }

        #region Thumbnail取得処理
        /// <summary>
        /// Still images are read at position 0.
        /// </summary>
        private Image GetImage_StillImage(ContentsMap cm)
        {
            Image image = null;
            ContentsFile cf = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);

            if (cf != null)
            {
                string fileName = System.IO.Path.Combine(_myProject.ProjectDirectory, cf.Filename);
                image = Getx5cThumbnail(fileName, 0);
            }

            return image;
        }

        /// <summary>
        /// Reads at position 10, or 5 when the source record's Duration is under 10; the duration
        /// comes from the source file, not the converted file.
        /// </summary>
        private Image GetImage_Video(SourceFile sf, ContentsMap cm)
        {
            Image image = null;
            ContentsFile cf = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);

            if (cf != null)
            {
                string fileName = System.IO.Path.Combine(_myProject.ProjectDirectory, cf.Filename);
                int point = 10;
                if (sf.Duration < 10)
                {
                    point = point / 2;
                }
                image = Getx5cThumbnail(fileName, point);
            }

            return image;
        }

        /// <summary>
        /// The converted file is opened once just to read its duration, then again through
        /// Getx5cThumbnail. A duration under 10 picks its truncated midpoint (7 gives 3); otherwise
        /// position 10 is used.
        /// </summary>
        private Image GetImage_Powerpoint(ContentsMap cm)
        {
            Image image = null;
            ContentsFile cf = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);

            if (cf != null)
            {
                string fileName = System.IO.Path.Combine(_myProject.ProjectDirectory, cf.Filename);
                x5cThumbnail x5cThumb = new x5cThumbnail(fileName);
                int duration = (int)x5cThumb.GetDuration();
                int point = 10;
                if (duration < 10)
                {
                    point = duration / 2;
                }
                x5cThumb.Dispose();

                image = Getx5cThumbnail(fileName, point);
            }

            return image;
        }

        /// <summary>
        /// Always uses the midpoint of the converted file's duration, for example 20 gives 10; the
        /// existence check guards the extra duration read.
        /// </summary>
        private Image GetImage_Scroll(ContentsMap cm)
        {
            Image image = null;
            ContentsFile cf = _myProject.ContentsFileMgr.GetContentsFile(cm.ContentsId);

            if (cf != null)
            {
                string fileName = System.IO.Path.Combine(_myProject.ProjectDirectory, cf.Filename);
                if (System.IO.File.Exists(fileName))
                {
                    x5cThumbnail x5cThumb = new x5cThumbnail(fileName);
                    long duration = x5cThumb.GetDuration();
                    x5cThumb.Dispose();

                    image = Getx5cThumbnail(fileName, (int)duration / 2);
                }
            }

            return image;
        }


        /// <summary>
        /// Returns null for a missing file, which callers treat as an absent thumbnail. The reader
        /// is disposed before returning, and the returned image is disposed by the close handler.
        /// </summary>
        private Image Getx5cThumbnail(string fileName, int point)
        {
            if (!System.IO.File.Exists(fileName))
            {
                return null;
            }

            x5cThumbnail x5cThumb = new x5cThumbnail(fileName);

            Image image = x5cThumb.GetThumbnailImage(point);

            x5cThumb.Dispose();

            return image;
        }

        #endregion

        /// <summary>
        /// While the worker is busy, this only requests cancellation and returns, so nothing is
        /// disposed on that call.
        /// </summary>
        private void Dialog_ProgramPreview_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_myBgWorker != null &&
                _myBgWorker.IsBusy)
            {
                _myBgWorker.CancelAsync();
                return;
            }

            foreach (ThumbnailLayout tl in _layoutList)
            {
                if (tl.thumbnail != null)
                {
                    tl.thumbnail.Dispose();
                }
                if (tl.pictureBox != null)
                {
                    tl.pictureBox.Dispose();
                }
            }
        }

        /// <summary>
        /// Releases only the designer components; thumbnails and picture boxes are released in the
        /// close handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The client size set here is overwritten by SetFormSize in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(270, 480);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_ProgramPreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dialog_ProgramPreview";
            this.FormClosed += new FormClosedEventHandler(this.Dialog_ProgramPreview_FormClosed);
            this.Load += new EventHandler(this.Dialog_ProgramPreview_Load);
            this.ResumeLayout(false);
        }
    }
}
