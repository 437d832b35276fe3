using System.Management.Automation.Runspaces;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia
{
    public partial class Windows2012
    {
        #region Files and folders

        /// <summary>
        /// The path as this machine reaches it: on a remote server a local path "D:\Homes\a" goes
        /// to its administrative share "\\server\D$\Homes\a"; UNC and relative paths, and every
        /// path when no remote server is set, stay as they are.
        /// </summary>
        protected string GetServerPath(string path)
        {
            if (!IsRemoteServer || string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' || !char.IsLetter(path[0]))
                return path;

            return $@"\\{RemoteServer}\{char.ToUpperInvariant(path[0])}${path.Substring(2)}";
        }

        public virtual bool DirectoryExists(string path)
        {
            return FileUtils.DirectoryExists(GetServerPath(path));
        }

        public virtual bool FileExists(string path)
        {
            return File.Exists(GetServerPath(path));
        }

        public virtual void CreateDirectory(string path)
        {
            FileUtils.CreateDirectory(GetServerPath(path));
        }

        /// <summary>Deletes the folder with all it holds; a missing folder is left alone.</summary>
        public virtual void DeleteDirectoryRecursive(string path)
        {
            FileUtils.DeleteFile(GetServerPath(path));
        }

        /// <summary>Moves (or renames) the file or folder to the new path.</summary>
        public virtual void MoveFilesOrDirectories(string sourcePath, string destinationPath)
        {
            var source = GetServerPath(sourcePath);
            var destination = GetServerPath(destinationPath);

            if (Directory.Exists(source))
                Directory.Move(source, destination);
            else
                File.Move(source, destination);
        }

        /// <summary>
        /// The total size in bytes of the files below the folder, and how many files there are.
        /// </summary>
        public long GetDirectorySize(string path, out int filesCount)
        {
            var files = new DirectoryInfo(GetServerPath(path)).EnumerateFiles("*", SearchOption.AllDirectories).ToList();
            filesCount = files.Count;
            return files.Sum(f => f.Length);
        }

        public int GetDirectoryFilesCount(string path)
        {
            return Directory.EnumerateFiles(GetServerPath(path), "*", SearchOption.AllDirectories).Count();
        }

        /// <summary>
        /// The free bytes of the server's drive ("D" or "D:"). Free is a script property of the drive, so it is read in
        /// the runspace, which is closed when the command returns.
        /// </summary>
        public long GetDriveFreeSize(string driveLetter)
        {
            var cmd = new Command($"(Get-PSDrive -Name '{TalleRex.Base.Shell.PowerShellQuote.InSingleQuotes(driveLetter.TrimEnd(':', '\\'))}').Free", true);

            return Convert.ToInt64(ExecuteCommand(cmd).FirstOrDefault()?.BaseObject ?? 0L);
        }

        /// <summary>Every file and folder below the path, at any depth, with paths as given.</summary>
        public FileCheckResult[] GetFilesAndDirectoriesRecursive(string path)
        {
            var serverPath = GetServerPath(path);

            return new DirectoryInfo(serverPath)
                .EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                .Select(e => new FileCheckResult
                {
                    FullName = path + e.FullName.Substring(serverPath.Length),
                    IsDirectory = e is DirectoryInfo
                })
                .ToArray();
        }

        /// <summary>
        /// The entries below the folder whose full path is longer than maxDefinedLength characters
        /// (the longest path cloud storage takes), each with the error that says so.
        /// </summary>
        public CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength)
        {
            return GetFilesAndDirectoriesRecursive(folder.FullPath)
                .Where(e => e.FullName.Length > maxDefinedLength)
                .Select(e => new CloudFilesReportItem
                {
                    Name = Path.GetFileName(e.FullName),
                    FullPath = e.FullName,
                    Error = $"The path is {e.FullName.Length} characters long, over the limit of {maxDefinedLength}"
                })
                .ToArray();
        }

        /// <summary>
        /// The files in the folders (and their subfolders when recursive) whose name holds the text,
        /// ignoring case, and that match the file mask ("*" when null).
        /// </summary>
        public SystemFile[] Search(string searchText, string[] searchPaths, string fileMask, bool recursive)
        {
            var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            return (searchPaths ?? Array.Empty<string>())
                .Select(p => (path: p, serverPath: GetServerPath(p)))
                .Where(p => Directory.Exists(p.serverPath))
                .SelectMany(p => new DirectoryInfo(p.serverPath).EnumerateFiles(fileMask ?? "*", option)
                    .Where(f => string.IsNullOrEmpty(searchText) || f.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    .Select(f => new SystemFile
                    {
                        Name = f.Name,
                        FullName = p.path + f.FullName.Substring(p.serverPath.Length),
                        Size = f.Length,
                        Created = f.CreationTime,
                        Changed = f.LastWriteTime
                    }))
                .ToArray();
        }

        #endregion
    }
}
