using System.IO;

namespace TalleRex.Base.Utilities
{
    /// <summary>
    /// File system helpers for providers working on local or UNC paths.
    /// </summary>
    public static partial class FileUtils
    {
        /// <summary>
        /// Deletes the file or the folder (with all it holds) at the path; read-only entries are
        /// deleted too, and a path that does not exist is left alone.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (Directory.Exists(path))
            {
                var folder = new DirectoryInfo(path);
                foreach (var entry in folder.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
                    entry.Attributes &= ~FileAttributes.ReadOnly;
                folder.Attributes &= ~FileAttributes.ReadOnly;
                folder.Delete(true);
            }
            else if (File.Exists(path))
            {
                File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
                File.Delete(path);
            }
        }
    }
}
