using System;
using System.IO;

namespace Tests
{
    static class RepoPaths
    {
        /// <summary>The checkout's root: the first folder above the tests that holds Directory.Build.props.</summary>
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Directory.Build.props")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
