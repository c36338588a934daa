/*
 * Reads an old-format project file and its companion media file, both gzip-compressed XML, and
 * hands them to V100_ConvertMgr to fill a newly created project. A missing file or a failed
 * deserialization makes the conversion return null.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using media_transporter2.DataStructure;

namespace media_transporter2.Converter.V100_Converter
{
    class V100_ProjectFileMgr
    {
        /// <summary>
        /// The media file must sit in the same directory as the project file. No project is created
        /// unless both files exist and parse.
        /// </summary>
        public static Project Convert_v100tov200(Size size, ResizeMode mode, string oldProjectFileName, string newProjectName)
        {
            string projectFileName = oldProjectFileName;
            string mediaFileName = GetMediaFileName(oldProjectFileName);

            if (!File.Exists(projectFileName) || !File.Exists(mediaFileName))
                return null;

            ProjectContainer pc = ReadProjectFile_v100(projectFileName);
            if (pc == null)
                return null;

            MediaFileContainer mfc = ReadMediaFile_v100(mediaFileName);
            if (mfc == null)
                return null;

            Project project = global::media_transporter2.DataStructure.Project.CreateNewProjectFile(newProjectName);
            V100_ConvertMgr.ConvertProjectFile(project, size, mode, pc, mfc);

            return project;
        }

        private static string GetMediaFileName(string fileName)
        {
            // For a project file in folder D, returns D\Mediafile.x5l whatever the project file is
            // named.
            return Path.GetDirectoryName(fileName) + "\\Mediafile.x5l";
        }

        static ProjectContainer ReadProjectFile_v100(string fileName)
        {
            ProjectContainer pc = new ProjectContainer();

            // The file is opened outside the try, so a file that cannot be opened throws to the
            // caller instead of returning null. FileShare.None blocks other opens while it is
            // read.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
            fileStream.Position = 0;

            // leaveOpen is true, so the FileStream has to be closed separately, which the finally
            // block does.
            GZipStream zipStream =
                new GZipStream(fileStream, CompressionMode.Decompress, true);

            try
            {
                XmlSerializer xmlS = new XmlSerializer(typeof(ProjectContainer));

                pc = (ProjectContainer)xmlS.Deserialize(zipStream);
            }
            catch (Exception)
            {
                // The finally block still runs and closes both streams before null is returned.
                return null;
            }
            finally
            {
                fileStream.Close();
                zipStream.Close();
            }

            return pc;
        }

        /// <summary>
        /// Works the same way as ReadProjectFile_v100, but for MediaFileContainer.
        /// </summary>
        private static MediaFileContainer ReadMediaFile_v100(string fileName)
        {
            MediaFileContainer mfc = null;

            FileStream fileStream =
                new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);

            GZipStream zipStream =
                new GZipStream(fileStream, CompressionMode.Decompress, true);

            try
            {
                XmlSerializer xmlS = new XmlSerializer(typeof(MediaFileContainer));

                mfc = (MediaFileContainer)xmlS.Deserialize(zipStream);
            }
            catch (Exception )
            {
                return null;
            }
            finally
            {
                fileStream.Close();
                zipStream.Close();
            }

            return mfc;
        }
    }
}
