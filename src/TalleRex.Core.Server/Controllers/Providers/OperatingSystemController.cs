using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Operating system controller: POST OperatingSystem/{action}, each action handing its
    /// arguments to the IOperatingSystem provider named in the Settings header. A single argument
    /// comes as the bare body (a path, an array of paths, an id); several come as one object keyed
    /// by parameter name, so renaming a parameter changes what OperatingSystemProxy must send.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class OperatingSystemController : ApiControllerBase
    {
        private IOperatingSystem _provider;
        public OperatingSystemController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>Resolved on first use and kept for the rest of this controller instance.</summary>
        private IOperatingSystem Provider => _provider ?? (_provider = GetProvider<IOperatingSystem>());

        [HttpPost]
        public void RebootSystem()
        {
            Provider.RebootSystem();
        }

        [HttpPost]
        public void AuthenticationCheck()
        {
            Provider.AuthenticationCheck();
        }

        [HttpPost]
        public string CreatePackageFolder(string initialPath)
        {
            return Provider.CreatePackageFolder(initialPath);
        }

        [HttpPost]
        public bool FileExists(string path)
        {
            return Provider.FileExists(path);
        }

        [HttpPost]
        public bool DirectoryExists(string path)
        {
            return Provider.DirectoryExists(path);
        }

        [HttpPost]
        public SystemFile GetFile(string path)
        {
            return Provider.GetFile(path);
        }

        [HttpPost]
        public SystemFile[] GetFiles(string path)
        {
            return Provider.GetFiles(path);
        }

        [HttpPost]
        public SystemFile[] GetFilesPaged(string path, int startRows, int maxRows)
        {
            return Provider.GetFilesPaged(path, startRows, maxRows);
        }

        [HttpPost]
        public int GetFilesPagedCount(string path)
        {
            return Provider.GetFilesPagedCount(path);
        }

        [HttpPost]
        public SystemFile[] GetDirectoriesRecursive(string rootFolder, string path)
        {
            return Provider.GetDirectoriesRecursive(rootFolder, path);
        }

        [HttpPost]
        public SystemFile[] GetFilesRecursive(string rootFolder, string path)
        {
            return Provider.GetFilesRecursive(rootFolder, path);
        }

        [HttpPost]
        public SystemFile[] GetFilesRecursiveByPattern(string rootFolder, string path, string pattern)
        {
            return Provider.GetFilesRecursiveByPattern(rootFolder, path, pattern);
        }

        [HttpPost]
        public SystemFileData[] GetFilesByPaths(string[] paths)
        {
            return Provider.GetFilesByPaths(paths);
        }

        [HttpPost]
        public FileCheckResult[] GetFilesAndDirectoriesRecursive(string path)
        {
            return Provider.GetFilesAndDirectoriesRecursive(path);
        }

        [HttpPost]
        public CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength)
        {
            return Provider.FindErrorsInFolder(folder, maxDefinedLength);
        }

        [HttpPost]
        public byte[] GetFileBinaryContent(string path)
        {
            return Provider.GetFileBinaryContent(path);
        }

        [HttpPost]
        public byte[] GetFileBinaryContentUsingEncoding(string path, string encoding)
        {
            return Provider.GetFileBinaryContentUsingEncoding(path, encoding);
        }

        [HttpPost]
        public byte[] GetFileBinaryChunk(string path, long offset, int length)
        {
            return Provider.GetFileBinaryChunk(path, offset, length);
        }

        [HttpPost]
        public string GetFileTextContent(string path)
        {
            return Provider.GetFileTextContent(path);
        }

        [HttpPost]
        public void CreateFile(string path)
        {
            Provider.CreateFile(path);
        }

        [HttpPost]
        public void CreateDirectory(string path)
        {
            Provider.CreateDirectory(path);
        }

        [HttpPost]
        public void ChangeFileAttributes(string path, DateTime createdTime, DateTime changedTime)
        {
            Provider.ChangeFileAttributes(path, createdTime, changedTime);
        }

        [HttpPost]
        public void DeleteFile(string path)
        {
            Provider.DeleteFile(path);
        }

        [HttpPost]
        public void DeleteFiles(string[] files)
        {
            Provider.DeleteFiles(files);
        }

        [HttpPost]
        public void DeleteEmptyDirectories(string[] directories)
        {
            Provider.DeleteEmptyDirectories(directories);
        }

        [HttpPost]
        public void UpdateFileBinaryContent(string path, byte[] content)
        {
            Provider.UpdateFileBinaryContent(path, content);
        }

        [HttpPost]
        public void UpdateFileBinaryContentUsingEncoding(string path, byte[] content, string encoding)
        {
            Provider.UpdateFileBinaryContentUsingEncoding(path, content, encoding);
        }

        [HttpPost]
        public void AppendFileBinaryContent(string path, byte[] chunk)
        {
            Provider.AppendFileBinaryContent(path, chunk);
        }

        [HttpPost]
        public void UpdateFileTextContent(string path, string content)
        {
            Provider.UpdateFileTextContent(path, content);
        }

        [HttpPost]
        public void MoveFile(string sourcePath, string destinationPath)
        {
            Provider.MoveFile(sourcePath, destinationPath);
        }

        [HttpPost]
        public void CopyFile(string sourcePath, string destinationPath)
        {
            Provider.CopyFile(sourcePath, destinationPath);
        }

        [HttpPost]
        public void ZipFiles(string zipFile, string rootPath, string[] files)
        {
            Provider.ZipFiles(zipFile, rootPath, files);
        }

        [HttpPost]
        public string[] UnzipFiles(string zipFile, string destFolder)
        {
            return Provider.UnzipFiles(zipFile, destFolder);
        }

        [HttpPost]
        public void CreateAccessDatabase(string databasePath)
        {
            Provider.CreateAccessDatabase(databasePath);
        }

        [HttpPost]
        public UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU)
        {
            return Provider.GetGroupPermissions(path, users, usersOU);
        }

        [HttpPost]
        public void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions)
        {
            Provider.GrantGroupPermissions(path, users, usersOU, resetChildPermissions);
        }

        [HttpPost]
        public void SetQuotaLimitOnFolder(string path, QuotaType quotaType, string quotaLimit, int mode, string wmiUserName, string wmiPassword)
        {
            Provider.SetQuotaLimitOnFolder(path, quotaType, quotaLimit, mode, wmiUserName, wmiPassword);
        }

        [HttpPost]
        public Quota GetQuotaOnFolder(string folderPath, string wmiUserName, string wmiPassword)
        {
            return Provider.GetQuotaOnFolder(folderPath, wmiUserName, wmiPassword);
        }

        [HttpPost]
        public void DeleteDirectoryRecursive(string rootPath)
        {
            Provider.DeleteDirectoryRecursive(rootPath);
        }

        [HttpPost]
        public bool CheckFileServicesInstallation()
        {
            return Provider.CheckFileServicesInstallation();
        }

        [HttpPost]
        public bool InstallFsrmService()
        {
            return Provider.InstallFsrmService();
        }

        [HttpPost]
        public void Link(string fileLink, string target, FileLinkType mode)
        {
            Provider.Link(fileLink, target, mode);
        }

        [HttpPost]
        public void Unlink(string fileLink)
        {
            Provider.Unlink(fileLink);
        }

        [HttpPost]
        public FolderGraph GetFolderGraph(string path)
        {
            return Provider.GetFolderGraph(path);
        }

        [HttpPost]
        public void ExecuteSyncActions(FileSyncAction[] actions)
        {
            Provider.ExecuteSyncActions(actions);
        }

        [HttpPost]
        public string[] GetInstalledOdbcDrivers()
        {
            return Provider.GetInstalledOdbcDrivers();
        }

        [HttpPost]
        public string[] GetDSNNames()
        {
            return Provider.GetDSNNames();
        }

        [HttpPost]
        public SystemDSN GetDSN(string dsnName)
        {
            return Provider.GetDSN(dsnName);
        }

        [HttpPost]
        public void CreateDSN(SystemDSN dsn)
        {
            Provider.CreateDSN(dsn);
        }

        [HttpPost]
        public void UpdateDSN(SystemDSN dsn)
        {
            Provider.UpdateDSN(dsn);
        }

        [HttpPost]
        public void DeleteDSN(string dsnName)
        {
            Provider.DeleteDSN(dsnName);
        }

        [HttpPost]
        public TerminalSession[] GetTerminalServicesSessions()
        {
            return Provider.GetTerminalServicesSessions();
        }

        [HttpPost]
        public void CloseTerminalServicesSession(int sessionId)
        {
            Provider.CloseTerminalServicesSession(sessionId);
        }

        [HttpPost]
        public SystemProcess[] GetSystemProcesses()
        {
            return Provider.GetSystemProcesses();
        }

        [HttpPost]
        public void TerminateSystemProcess(int pid)
        {
            Provider.TerminateSystemProcess(pid);
        }

        [HttpPost]
        public SystemService[] GetSystemServices()
        {
            return Provider.GetSystemServices();
        }

        [HttpPost]
        public void ChangeSystemServiceStatus(string id, SystemServiceStatus status)
        {
            Provider.ChangeSystemServiceStatus(id, status);
        }

        [HttpPost]
        public string[] GetLogNames()
        {
            return Provider.GetLogNames();
        }

        [HttpPost]
        public SystemLogEntry[] GetLogEntries(string logName)
        {
            return Provider.GetLogEntries(logName);
        }

        [HttpPost]
        public SystemLogEntriesPaged GetLogEntriesPaged(string logName, int startRow, int maximumRows)
        {
            return Provider.GetLogEntriesPaged(logName, startRow, maximumRows);
        }

        [HttpPost]
        public SystemLogEntriesPaged GetLogEntriesPagedExt(string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows)
        {
            return Provider.GetLogEntriesPagedExt(logName, entryType, filterColumn, filterValue, startRow, maximumRows);
        }

        [HttpPost]
        public void ClearLog(string logName)
        {
            Provider.ClearLog(logName);
        }

        [HttpPost]
        public string Execute(string path, string args, string outputFile, bool append)
        {
            return Provider.Execute(path, args, outputFile, append);
        }

        [HttpPost]
        public TraceRouteResult TraceRoute(string host)
        {
            return Provider.TraceRoute(host);
        }

        [HttpPost]
        public void UpdateHostsEntry(string oldEntry, string newEntry)
        {
            Provider.UpdateHostsEntry(oldEntry, newEntry);
        }

        [HttpPost]
        public void AddHostsEntry(string entry)
        {
            Provider.AddHostsEntry(entry);
        }

        [HttpPost]
        public void RemoveHostsEntry(string entry)
        {
            Provider.RemoveHostsEntry(entry);
        }

        [HttpPost]
        public void SetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            Provider.SetProxy(httpProxy, httpsProxy, ftpProxy, socksProxy, bypassList);
        }

        [HttpPost]
        public void GetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            Provider.GetProxy(httpProxy, httpsProxy, ftpProxy, socksProxy, bypassList);
        }
    }
}
