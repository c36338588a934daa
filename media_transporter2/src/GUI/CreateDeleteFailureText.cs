/*
 * Builds the user-facing messages shown when deleting source files, programs, timetables or
 * packages fails. Each kind has a single-item method, which puts that item's name into a resource
 * format string, and a multi-item method, which returns fixed resource text. Callers pick the
 * variant by how many items failed.
 */
using System.IO;

using media_transporter2.DataStructure;

namespace media_transporter2.GUI
{
    public class CreateDeleteFailureText
    {
        static public string SourceContents_Single_Msg(SourceFile file)
        {
            // 発出した名前が、フルパスで通知される仕様なので。
            string filename = Path.GetFileName(file.Name);
            // string.Format puts the bare file name into the resource's {0} slot, so
            // "C:\media\a.mp4" is shown as "a.mp4"; a resource with a placeholder above {0} would
            // throw FormatException.
            return string.Format( Properties.Resources.DelFailTxt_SourceContents_Single, filename);
        }

        /// <summary>
        /// Multi-item variants take no argument because the text names no particular item.
        /// </summary>
        static public string SourceContents_Multi_Msg()
        {
            return Properties.Resources.DelFailTxt_SourceContents_Multi;
        }

        static public string Program_Single_Msg(ContentsProgram program)
        {
            return string.Format(Properties.Resources.DelFailTxt_Program_Single, program.Name);
        }

        static public string Program_Multi_Msg()
        {
            return Properties.Resources.DelFailTxt_Program_Multi;
        }

        static public string Timetable_Single_Msg(Timetable ttable)
        {
            return string.Format(Properties.Resources.DelFailTxt_Timetable_Single, ttable.Name);
        }

        static public string Timetable_Multi_Msg()
        {
            return Properties.Resources.DelFailTxt_Timetable_Multi;
        }

        static public string Package_Single_Msg(Package pack)
        {
            return string.Format(Properties.Resources.DelFailTxt_Package_Single, pack.Name);
        }

        static public string Package_Multi_Msg()
        {
            return Properties.Resources.DelFailTxt_Package_Multi;
        }


    }
}
