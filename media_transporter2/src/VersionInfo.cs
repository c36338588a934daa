using System;
using System.Reflection;
using System.Windows;

namespace media_transporter2
{
    public class VersionInfo
    {
        /// <summary>
        /// Fixed here rather than read from the assembly; ApplicationSignature and
        /// ApplicationMajorVersion derive from it.
        /// </summary>
        public static readonly string ApplicationVersion = "2.0.0";

        /// <summary>
        /// Null means not yet loaded; the first ApplicationTitle read fills it.
        /// </summary>
        private static string myApplicationTitle = null;
        public static string ApplicationTitle
        {
            get
            {
                //AssemblyInfoから値を取り出して、ApplicationTitleにセット
                if (myApplicationTitle == null)
                {
                    myApplicationTitle = GetAssemblyTitle();
                }
                return myApplicationTitle;
            }
        }
        public static string Copyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright + "\r\nAll Rights Reserved.";
            }
        }

        #region 自動生成部

        public static string ApplicationSignature
        {
            get
            {
                //アプリ名+バージョン
                return VersionInfo.ApplicationTitle + " " + VersionInfo.ApplicationVersion;
            }
        }

        public static string ApplicationMajorVersion
        {
            get
            {
                // For "2.0.0" the first dot is at index 1, giving "2"; a version with no dot, or
                // one starting with a dot, yields an empty string.
                if (ApplicationVersion.IndexOf('.') > 0)
                    return ApplicationVersion.Substring(0, ApplicationVersion.IndexOf('.'));
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// ApplicationRegistorySubKeyName applicatin's sub key name under CURRENT_USER/SOFTWARE/[company]/[this app]
        /// </summary>
        public static string ApplicationRegistorySubKeyName
        {
            get
            {
                // With version "2.0.0" this gives Company\Title\2; a missing company attribute
                // leaves the first segment empty.
                return string.Format("{0}\\{1}\\{2}",
                    VersionInfo.AssemblyCompany,
                    VersionInfo.ApplicationTitle,
                    VersionInfo.ApplicationMajorVersion);
            }
        }

        private static string GetAssemblyTitle()
        {
            object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            //Titleが定義されていない場合は、dll名称
            if (attributes.Length != 0)
            {
                System.Reflection.AssemblyTitleAttribute titleAttribute = (System.Reflection.AssemblyTitleAttribute)(attributes[0]);
                if (titleAttribute.Title != "")
                {
                    return titleAttribute.Title;
                }
            }
            return System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        }

        private static string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        #endregion // 自動生成部
    }
}
