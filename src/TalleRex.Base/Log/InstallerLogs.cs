/*
 * Finds the newest installer log matching a wildcard pattern in the process temp directory and in
 * the Windows temp directory, and returns its name and text as an InstallerLogEntry. Candidates
 * are ranked first by the version parsed from the last dash-separated token of the file name, then
 * by creation time. When no file is found, a placeholder entry explains where to look. Read
 * failures are rethrown with the path added to the message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TalleRex.Providers.Base.Core;
using TalleRex.Base.Files;

namespace TalleRex.Base.Log
{
    public static class InstallerLogs
    {
        private const string FILE_LOG = "CYNEDEXInstallation*.log.txt";

        public static InstallerLogEntry GetInstallerLogs()
        {
            // Unlike the Windows temp search below, a failure here is not caught and propagates to
            // the caller.
            string[] files = Directory.GetFiles(Path.GetTempPath(), FILE_LOG, SearchOption.AllDirectories);
            string[] dirFiles = new string[0];
            // If the Windows temp directory cannot be searched, this list stays empty and the
            // lookup continues instead of failing.
            try
            {
                dirFiles = Directory.GetFiles("C:\\Windows\\Temp", FILE_LOG, SearchOption.AllDirectories);
            }
            catch { }

            // Union drops duplicate paths when both searches return the same file; null FileInfo
            // results are filtered out before sorting.
            var fileOk = files.Union(dirFiles).Select(GetFileInfo).
                Where(f => f != null).
                OrderByDescending(GetVersion).
                ThenByDescending(f => f.CreationTime).
                FirstOrDefault();

            if (fileOk == null)
            {
                return new InstallerLogEntry
                {
                    Name = "NotFound.txt",
                    Content =
                        $"Can not find log file {FILE_LOG} in {Path.GetTempPath()} (App Pool User temp directory for example C:\\\\Users\\\\...\\\\AppData\\\\Local\\\\Temp) or in C:\\\\Windows\\\\Temp. \r\n                       Please find in these directories manually on the machine."
                };
            }

            try
            {
                var content = LoadText(fileOk.FullName);
                return new InstallerLogEntry
                {
                    Name = fileOk.Name,
                    Content = content
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Can not read the file: {fileOk.FullName}. Error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Example: "CYNEDEXInstallation-1.2.3.log.txt" loses ".log.txt", splits on '-', and yields
        /// 1.2.3. Names with no dash, or whose last token does not parse, get 0.0, so they sort
        /// after any versioned log.
        /// </summary>
        private static Version GetVersion(FileInfo fileInfo)
        {
            //Version is appended to the end of the log file to make the log Unique
            if (fileInfo.Name.Contains('-'))
            {
                var tokens = fileInfo.Name.Replace(".log.txt", "").Split('-');
                if (Version.TryParse(tokens[tokens.Length - 1], out var r))
                    return r; //Hopefully version was appended to the log name

            }
            //Fallback for tooling log
            return new Version();
        }

        /// <summary>
        /// Returns null for a path FileInfo rejects, so the null filter in GetInstallerLogs drops
        /// that one entry instead of aborting the whole search.
        /// </summary>
        private static FileInfo GetFileInfo(string fn)
        {
            try
            {
                return new FileInfo(fn);
            }
            catch
            {
                return null;
            }
        }

        private static string LoadText(string path)
        {
            // The final true lets a byte-order mark override the UTF-8 default; disposing the
            // reader also closes the underlying file stream.
            using (var reader = new StreamReader(Read(path), Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }

        private static Stream Read(string path)
        {
            // The path goes through Paths.Map before the existence check; a missing file raises
            // FileNotFoundException, which GetInstallerLogs wraps with the full path.
            string filePath = Paths.Map(path);

            if (File.Exists(filePath))
            {
                return File.Open(filePath, FileMode.Open, FileAccess.Read);
            }

            throw new FileNotFoundException(string.Format("File {0} not found.", path));
        }
    }
}
