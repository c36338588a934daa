// Stand-in for the file description of the players' RPC library (MvdsRpc.Utilities): a local file
// to send (Fullpath set) or an entry of a player's listing (Fullpath empty). Local files and the
// players' files are hashed by one function, so the hashes compare equal for equal contents.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace MvdsRpc.Utilities
{
    public enum SxFileType
    {
        Regular,
        Directory,
    }

    public class SxFileInfo
    {
        /// <summary>The bare file name.</summary>
        public string Name { get; private set; }
        /// <summary>The local path as given; empty for a player's file.</summary>
        public string Fullpath { get; private set; }
        public long Size { get; private set; }
        /// <summary>Last write time.</summary>
        public DateTime Timestamp { get; private set; }
        public SxFileType Type { get; private set; }
        /// <summary>Empty while unknown.</summary>
        public string Hash { get; set; }
        public DateTime HashCalculateTime { get; private set; }

        public SxFileInfo(string localFullPath)
        {
            var info = new FileInfo(LocalPath(localFullPath));
            Fullpath = localFullPath;
            Name = localFullPath.Substring(localFullPath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            Size = info.Length;
            Timestamp = info.LastWriteTime;
            Type = SxFileType.Regular;
            Hash = string.Empty;
        }

        internal SxFileInfo(FileSystemInfo remote)
        {
            Fullpath = string.Empty;
            Name = remote.Name;
            Timestamp = remote.LastWriteTime;
            Type = remote is DirectoryInfo ? SxFileType.Directory : SxFileType.Regular;
            Size = Type == SxFileType.Regular ? ((FileInfo)remote).Length : 0;
            Hash = string.Empty;
        }

        /// <summary>The files of the folder (not its subfolders), by name; paths are joined with '\' as on Windows.</summary>
        public static SxFileInfo[] CreateFromLocalDirectory(string directory)
        {
            return Directory.GetFiles(LocalPath(directory)).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal)
                .Select(name => new SxFileInfo(directory.TrimEnd('\\', '/') + "\\" + name)).ToArray();
        }

        public void CalcHash()
        {
            Hash = ComputeHash(LocalPath(Fullpath));
            HashCalculateTime = DateTime.Now;
        }

        /// <summary>The hash of a file's contents as lower-case hex (MD5), for local and player files alike.</summary>
        internal static string ComputeHash(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>The project builds some paths with '\'; where that is not the separator it is turned into '/'.</summary>
        internal static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }
}
