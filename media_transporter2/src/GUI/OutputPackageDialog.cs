using media_transporter2.Converter;
using media_transporter2.DataStructure;
using System;
using Microsoft.Win32;
using D = System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    // This class is for exporting a project's package to a local folder
    /// </summary>
    public class OutputPackageDialog
    {
        // Local variables ////////////////////////////////////////////////////////////////

        //The save dialog
        private FolderBrowserDialog _saveDialog;
        private Project _project;
        private Package _package;

        // Construction ///////////////////////////////////////////////////////////////////

        /// <summary>
        // This is a constructor
        /// </summary>
        /// <param name="project">This is a argument of saving</param>
        public OutputPackageDialog(Project project, Package package)
        {
            //Create a folder selection dialog
            _saveDialog = new FolderBrowserDialog();
            _project = project;
            _package = package;

            
            _saveDialog.Description = Properties.Resources.Package_Output_Title;
            _saveDialog.ShowNewFolderButton = true;


        }

        // Functions //////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Show the folder dialog and export the package
        /// </summary>
        /// <returns>The results of save dialog</returns>
        public DialogResult ShowDialog()
        {
            // Stays null unless the user confirms the dialog, and the null check below relies on
            // that.
            String path = null;
            try
            {
                DialogResult result = _saveDialog.ShowDialog();
                //If the user push the exit botton
                if (result != DialogResult.OK)
                {
                    // Cancel or close returns the dialog result unchanged, with no export and no
                    // message.
                    return result;
                }
                path = _saveDialog.SelectedPath;
            }
            catch (Exception e)
            {
                //If the program cannot save , the eror message dialog will be pushed.
                MessageBox.Show(e.Message,
                                                       Properties.Resources.MsgBox_Title_Error,
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error);
                // Abort means the export failed or the dialog itself could not be shown, which
                // callers can tell apart from a cancel.
                return DialogResult.Abort;
            }

            // Export runs outside the try block, so an exception from CreatePlayFile_Local reaches
            // the caller instead of this message box; only a false return shows the export error.
            if (path == null
                       || !PlayFileMgr.CreatePlayFile_Local(path, _project, _package))
            {
                MessageBox.Show(Properties.Resources.Package_Output_Error,
                                       Properties.Resources.MsgBox_Title_Error,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Error);
                return DialogResult.Abort;
            }
            // OK is returned only when a folder was chosen and the play files were written.
            return DialogResult.OK;
        }

    } // End of class OutputPackageDialog

} // End of namespace media_transporter2.GUI
