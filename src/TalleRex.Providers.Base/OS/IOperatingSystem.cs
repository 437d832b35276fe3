using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Providers.Base.OS
{
    /// <summary>
    /// The operating system of a server: its files and folders (content, permissions, FSRM quotas,
    /// links, zips, folder sync), ODBC DSNs, terminal sessions, processes, services, event logs,
    /// hosts file and proxy settings, as Core.Server's OperatingSystem routes run them. Paths are
    /// the server's own.
    /// </summary>
    public interface IOperatingSystem
    {
        void RebootSystem();

        void AuthenticationCheck();

        /// <summary>Creates the folder of a hosting space under initialPath and returns its path.</summary>
        string CreatePackageFolder(string initialPath);

        bool FileExists(string path);

        bool DirectoryExists(string path);

        SystemFile GetFile(string path);

        SystemFile[] GetFiles(string path);

        /// <summary>maxRows files and folders of path from the startRows-th on; GetFilesPagedCount gives their total.</summary>
        SystemFile[] GetFilesPaged(string path, int startRows, int maxRows);

        int GetFilesPagedCount(string path);

        SystemFile[] GetDirectoriesRecursive(string rootFolder, string path);

        SystemFile[] GetFilesRecursive(string rootFolder, string path);

        SystemFile[] GetFilesRecursiveByPattern(string rootFolder, string path, string pattern);

        SystemFileData[] GetFilesByPaths(string[] paths);

        FileCheckResult[] GetFilesAndDirectoriesRecursive(string path);

        CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength);

        byte[] GetFileBinaryContent(string path);

        byte[] GetFileBinaryContentUsingEncoding(string path, string encoding);

        byte[] GetFileBinaryChunk(string path, long offset, int length);

        string GetFileTextContent(string path);

        void CreateFile(string path);

        void CreateDirectory(string path);

        void ChangeFileAttributes(string path, DateTime createdTime, DateTime changedTime);

        void DeleteFile(string path);

        void DeleteFiles(string[] files);

        void DeleteEmptyDirectories(string[] directories);

        void UpdateFileBinaryContent(string path, byte[] content);

        void UpdateFileBinaryContentUsingEncoding(string path, byte[] content, string encoding);

        void AppendFileBinaryContent(string path, byte[] chunk);

        void UpdateFileTextContent(string path, string content);

        void MoveFile(string sourcePath, string destinationPath);

        void CopyFile(string sourcePath, string destinationPath);

        void ZipFiles(string zipFile, string rootPath, string[] files);

        /// <summary>Unzips zipFile into destFolder and returns the paths of the files it wrote.</summary>
        string[] UnzipFiles(string zipFile, string destFolder);

        void CreateAccessDatabase(string databasePath);

        UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU);

        void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions);

        void SetQuotaLimitOnFolder(string path, QuotaType quotaType, string quotaLimit, int mode, string wmiUserName, string wmiPassword);

        Quota GetQuotaOnFolder(string folderPath, string wmiUserName, string wmiPassword);

        void DeleteDirectoryRecursive(string rootPath);

        bool CheckFileServicesInstallation();

        bool InstallFsrmService();

        /// <summary>Makes a link of the given kind at fileLink to target.</summary>
        void Link(string fileLink, string target, FileLinkType mode);

        void Unlink(string fileLink);

        /// <summary>The tree of the folder at path, which a caller compares with another to make FileSyncActions.</summary>
        FolderGraph GetFolderGraph(string path);

        /// <summary>Runs the actions in order.</summary>
        void ExecuteSyncActions(FileSyncAction[] actions);

        string[] GetInstalledOdbcDrivers();

        string[] GetDSNNames();

        SystemDSN GetDSN(string dsnName);

        void CreateDSN(SystemDSN dsn);

        void UpdateDSN(SystemDSN dsn);

        void DeleteDSN(string dsnName);

        TerminalSession[] GetTerminalServicesSessions();

        void CloseTerminalServicesSession(int sessionId);

        SystemProcess[] GetSystemProcesses();

        void TerminateSystemProcess(int pid);

        SystemService[] GetSystemServices();

        void ChangeSystemServiceStatus(string id, SystemServiceStatus status);

        string[] GetLogNames();

        SystemLogEntry[] GetLogEntries(string logName);

        SystemLogEntriesPaged GetLogEntriesPaged(string logName, int startRow, int maximumRows);

        SystemLogEntriesPaged GetLogEntriesPagedExt(string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows);

        void ClearLog(string logName);

        /// <summary>Runs the program at path with args and returns its output (also written to outputFile when given, appended when append is set).</summary>
        /// <summary>Runs the program at path with args and returns its output (also written to outputFile when given, appended to it when append is set).</summary>
        string Execute(string path, string args, string outputFile = null, bool append = false);

        TraceRouteResult TraceRoute(string host);

        void UpdateHostsEntry(string oldEntry, string newEntry);

        void AddHostsEntry(string entry);

        void RemoveHostsEntry(string entry);

        void SetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList);

        void GetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList);
    }
}
