using System.IO.Compression;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.Providers.OS
{
    /// <summary>
    /// The operating system of a Unix server (the "Unix" provider of the OS group): the spaces' files and folders under
    /// the service's UsersHome on this machine's file system, and the machine's processes, services, log files (of
    /// LogDirectory), hosts file, unixODBC data sources and proxy environment. Paths are the server's own, "/"-separated.
    /// </summary>
    public partial class Unix : HostingServiceProviderBase, IOperatingSystem
    {
        public override bool IsInstalled() => !OperatingSystem.IsWindows();

        #region Files and folders

        /// <summary>Makes the space's folder at initialPath, or at initialPath1, initialPath2... where that is taken.</summary>
        public string CreatePackageFolder(string initialPath)
        {
            var path = initialPath;
            for (var i = 1; Directory.Exists(path) || File.Exists(path); i++)
                path = initialPath + i;
            Directory.CreateDirectory(path);
            return path;
        }

        public bool FileExists(string path) => File.Exists(path);

        public bool DirectoryExists(string path) => Directory.Exists(path);

        /// <summary>A folder's size is the bytes of all the files below it.</summary>
        private static SystemFile ToSystemFile(FileSystemInfo info)
        {
            var directory = info as DirectoryInfo;
            var size = directory == null ? ((FileInfo)info).Length : FolderSize(directory);
            return new SystemFile
            {
                Name = info.Name,
                FullName = info.FullName,
                IsDirectory = directory != null,
                IsEmpty = directory != null ? !directory.EnumerateFileSystemInfos().Any() : size == 0,
                Size = size,
                SizeInBytes = size,
                Created = info.CreationTime,
                Changed = info.LastWriteTime,
            };
        }

        private static long FolderSize(DirectoryInfo directory) =>
            directory.EnumerateFiles("*", new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true }).Sum(f => f.Length);

        public SystemFile GetFile(string path)
        {
            FileSystemInfo info = Directory.Exists(path) ? new DirectoryInfo(path) : new FileInfo(path);
            return info.Exists ? ToSystemFile(info) : null;
        }

        /// <summary>The folders, then the files, of the folder, each by name.</summary>
        private static IEnumerable<FileSystemInfo> Entries(string path)
        {
            var folder = new DirectoryInfo(path);
            return folder.EnumerateDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase).Cast<FileSystemInfo>()
                .Concat(folder.EnumerateFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase));
        }

        public SystemFile[] GetFiles(string path) => Entries(path).Select(ToSystemFile).ToArray();

        public SystemFile[] GetFilesPaged(string path, int startRows, int maxRows) =>
            Entries(path).Skip(startRows).Take(maxRows).Select(ToSystemFile).ToArray();

        public int GetFilesPagedCount(string path) => Entries(path).Count();

        /// <summary>The folders, or the files and folders matching pattern, at any depth below path (taken under rootFolder where relative).</summary>
        private static SystemFile[] Recursive(string rootFolder, string path, string pattern, bool filesToo)
        {
            var folder = new DirectoryInfo(Path.Combine(rootFolder ?? "", path ?? ""));
            var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true };
            IEnumerable<FileSystemInfo> entries = filesToo ? folder.EnumerateFileSystemInfos(pattern, options) : folder.EnumerateDirectories(pattern, options);
            return entries.Select(ToSystemFile).ToArray();
        }

        public SystemFile[] GetDirectoriesRecursive(string rootFolder, string path) => Recursive(rootFolder, path, "*", false);

        public SystemFile[] GetFilesRecursive(string rootFolder, string path) => Recursive(rootFolder, path, "*", true);

        public SystemFile[] GetFilesRecursiveByPattern(string rootFolder, string path, string pattern) => Recursive(rootFolder, path, pattern ?? "*", true);

        /// <summary>Each file with its content; a folder gives each file below it.</summary>
        public SystemFileData[] GetFilesByPaths(string[] paths) =>
            (paths ?? []).SelectMany(p => Directory.Exists(p)
                    ? Directory.EnumerateFiles(p, "*", SearchOption.AllDirectories)
                    : [p])
                .Select(f => new SystemFileData { Path = f, Data = File.ReadAllBytes(f) }).ToArray();

        public FileCheckResult[] GetFilesAndDirectoriesRecursive(string path) =>
            new DirectoryInfo(path).EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                .Select(e => new FileCheckResult { FullName = e.FullName, IsDirectory = e is DirectoryInfo }).ToArray();

        /// <summary>The entries below the folder whose path is longer than maxDefinedLength characters.</summary>
        public CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength) =>
            GetFilesAndDirectoriesRecursive(folder.FullPath).Where(e => e.FullName.Length > maxDefinedLength)
                .Select(e => new CloudFilesReportItem
                {
                    Name = Path.GetFileName(e.FullName),
                    FullPath = e.FullName,
                    Error = $"The path is {e.FullName.Length} characters long, over the limit of {maxDefinedLength}",
                }).ToArray();

        public byte[] GetFileBinaryContent(string path) => File.ReadAllBytes(path);

        /// <summary>The file's bytes as they are: the caller decodes them with the encoding it names.</summary>
        public byte[] GetFileBinaryContentUsingEncoding(string path, string encoding) => File.ReadAllBytes(path);

        public byte[] GetFileBinaryChunk(string path, long offset, int length)
        {
            using var stream = File.OpenRead(path);
            stream.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[Math.Max(0, Math.Min(length, stream.Length - offset))];
            stream.ReadExactly(buffer);
            return buffer;
        }

        public string GetFileTextContent(string path) => File.ReadAllText(path);

        public void CreateFile(string path) => new FileStream(path, FileMode.CreateNew).Dispose();

        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public void ChangeFileAttributes(string path, DateTime createdTime, DateTime changedTime)
        {
            if (Directory.Exists(path))
            {
                Directory.SetCreationTime(path, createdTime);
                Directory.SetLastWriteTime(path, changedTime);
            }
            else
            {
                File.SetCreationTime(path, createdTime);
                File.SetLastWriteTime(path, changedTime);
            }
        }

        /// <summary>A file, or a folder with all it holds.</summary>
        public void DeleteFile(string path)
        {
            if (Directory.Exists(path) && !new DirectoryInfo(path).Attributes.HasFlag(FileAttributes.ReparsePoint))
                Directory.Delete(path, true);
            else
                File.Delete(path);
        }

        public void DeleteFiles(string[] files)
        {
            foreach (var file in files ?? [])
                DeleteFile(file);
        }

        /// <summary>Each folder that holds no file at any depth, with its empty folders.</summary>
        public void DeleteEmptyDirectories(string[] directories)
        {
            foreach (var directory in (directories ?? []).Where(Directory.Exists))
                if (!Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories).Any())
                    Directory.Delete(directory, true);
        }

        public void UpdateFileBinaryContent(string path, byte[] content) => File.WriteAllBytes(path, content ?? []);

        /// <summary>The bytes come encoded already in the encoding the caller names; they are written as they are.</summary>
        public void UpdateFileBinaryContentUsingEncoding(string path, byte[] content, string encoding) => File.WriteAllBytes(path, content ?? []);

        public void AppendFileBinaryContent(string path, byte[] chunk)
        {
            using var stream = new FileStream(path, FileMode.Append);
            stream.Write(chunk ?? []);
        }

        public void UpdateFileTextContent(string path, string content) => File.WriteAllText(path, content ?? "");

        /// <summary>Moves (renames) a file or folder.</summary>
        public void MoveFile(string sourcePath, string destinationPath)
        {
            if (Directory.Exists(sourcePath))
                Directory.Move(sourcePath, destinationPath);
            else
                File.Move(sourcePath, destinationPath);
        }

        /// <summary>Copies a file over destinationPath, or a folder with all it holds into it.</summary>
        public void CopyFile(string sourcePath, string destinationPath)
        {
            if (!Directory.Exists(sourcePath))
            {
                File.Copy(sourcePath, destinationPath, true);
                return;
            }
            Directory.CreateDirectory(destinationPath);
            foreach (var entry in new DirectoryInfo(sourcePath).EnumerateFileSystemInfos())
                CopyFile(entry.FullName, Path.Combine(destinationPath, entry.Name));
        }

        /// <summary>Zips the files and folders (paths under rootPath) into zipFile under those paths.</summary>
        public void ZipFiles(string zipFile, string rootPath, string[] files)
        {
            using var archive = ZipFile.Open(zipFile, ZipArchiveMode.Create);
            foreach (var name in files ?? [])
            {
                var path = Path.Combine(rootPath, name.Replace('\\', '/'));
                var entries = Directory.Exists(path) ? Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories) : [path];
                foreach (var file in entries)
                    archive.CreateEntryFromFile(file, Path.GetRelativePath(rootPath, file).Replace('\\', '/'));
            }
        }

        public string[] UnzipFiles(string zipFile, string destFolder)
        {
            using var archive = ZipFile.OpenRead(zipFile);
            archive.ExtractToDirectory(destFolder, true);
            return archive.Entries.Where(e => e.Name.Length > 0).Select(e => Path.GetFullPath(Path.Combine(destFolder, e.FullName))).ToArray();
        }

        public void DeleteDirectoryRecursive(string rootPath) => Directory.Delete(rootPath, true);

        /// <summary>
        /// Makes a link at fileLink to target: a hard link through ln (.NET has none), else a symbolic link (a Unix
        /// folder's junction).
        /// </summary>
        public void Link(string fileLink, string target, FileLinkType mode)
        {
            if (mode == FileLinkType.HardLink)
                Run("ln", [target, fileLink]);
            else if (Directory.Exists(target))
                Directory.CreateSymbolicLink(fileLink, target);
            else
                File.CreateSymbolicLink(fileLink, target);
        }

        /// <summary>Removes the link, not what it points to.</summary>
        public void Unlink(string fileLink) => File.Delete(fileLink);

        public FolderGraph GetFolderGraph(string path)
        {
            var info = new DirectoryInfo(path);
            return Graph(info);
        }

        private static FolderGraph Graph(FileSystemInfo info)
        {
            var node = new FolderGraph { Name = info.Name, FullName = info.FullName, Changed = info.LastWriteTime };
            if (info is DirectoryInfo directory)
            {
                node.IsDirectory = true;
                node.Children = directory.EnumerateFileSystemInfos().Select(Graph).ToList();
                node.Size = node.Children.Sum(c => c.Size);
            }
            else
                node.Size = ((FileInfo)info).Length;
            return node;
        }

        public void ExecuteSyncActions(FileSyncAction[] actions)
        {
            foreach (var action in actions ?? [])
                switch (action.ActionType)
                {
                    case FileSyncActionType.Copy:
                        Directory.CreateDirectory(Path.GetDirectoryName(action.DestinationPath)!);
                        CopyFile(action.SourcePath, action.DestinationPath);
                        break;
                    case FileSyncActionType.CreateDirectory:
                        Directory.CreateDirectory(action.DestinationPath);
                        break;
                    case FileSyncActionType.Delete:
                        if (Directory.Exists(action.DestinationPath) || File.Exists(action.DestinationPath))
                            DeleteFile(action.DestinationPath);
                        break;
                }
        }

        #endregion

        #region Quotas and permissions

        /// <summary>
        /// The folder's usage and its file system's free space. A Unix file system keeps quotas by user, group or
        /// project, not by folder, so the folder has no limit of its own: Size -1, NoQuota.
        /// </summary>
        public Quota GetQuotaOnFolder(string folderPath, string wmiUserName, string wmiPassword)
        {
            var bytes = FolderSize(new DirectoryInfo(folderPath));
            return new Quota
            {
                Size = -1,
                QuotaType = QuotaType.NoQuota,
                Usage = (int)(bytes / 1048576),
                UsageInBytes = bytes,
                DiskFreeSpaceInBytes = new DriveInfo(folderPath).AvailableFreeSpace,
            };
        }

        /// <summary>A folder limit is FSRM's (Windows Server); a Unix file system keeps quotas by user, group or project.</summary>
        public void SetQuotaLimitOnFolder(string path, QuotaType quotaType, string quotaLimit, int mode, string wmiUserName, string wmiPassword) =>
            throw new PlatformNotSupportedException("Folder quotas are FSRM's (Windows Server); a Unix server keeps quotas by user, group or project, not by folder.");

        /// <summary>FSRM (Windows Server's File Server Resource Manager) is never on a Unix server.</summary>
        public bool CheckFileServicesInstallation() => false;

        /// <summary>FSRM can't be installed on a Unix server: false, not installed.</summary>
        public bool InstallFsrmService() => false;

        /// <summary>The accounts' read and write access to the path from its POSIX ACL (getfacl, of the acl package).</summary>
        public UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU)
        {
            var acl = Run("getfacl", ["-p", "-c", path]).Split('\n').Select(l => l.Trim().Split(':')).Where(p => p.Length == 3).ToList();
            foreach (var user in users ?? [])
            {
                var entry = acl.FirstOrDefault(p => (p[0] == "user" || p[0] == "group") && p[1] == user.AccountName);
                user.Read = entry != null && entry[2].Contains('r');
                user.Write = entry != null && entry[2].Contains('w');
            }
            return users ?? [];
        }

        /// <summary>
        /// Sets each account's entry of the path's POSIX ACL (setfacl): a user's where the name is a user, else the
        /// group's; resetChildPermissions sets it on everything below too.
        /// </summary>
        public void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions)
        {
            foreach (var user in users ?? [])
            {
                var kind = Run("getent", ["passwd", user.AccountName], false).Length > 0 ? "u" : "g";
                var rights = (user.Read ? "rX" : "") + (user.Write ? "w" : "");
                List<string> args = resetChildPermissions ? ["-R"] : [];
                args.AddRange(rights.Length == 0 ? ["-x", $"{kind}:{user.AccountName}", path] : ["-m", $"{kind}:{user.AccountName}:{rights}", path]);
                Run("setfacl", args);
            }
        }

        /// <summary>Access (Jet/ACE) databases are made only by Windows's drivers.</summary>
        public void CreateAccessDatabase(string databasePath) =>
            throw new PlatformNotSupportedException("Microsoft Access databases are made only by Windows's Jet/ACE drivers.");

        #endregion
    }
}
