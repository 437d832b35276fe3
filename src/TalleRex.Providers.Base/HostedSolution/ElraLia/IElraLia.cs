using System.Collections.Generic;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// Storage spaces provider (folders, FSRM quotas, shares, NTFS permissions and Storage Spaces
    /// Direct volumes of a Windows file server): the operations Core.Server's ElraLia controller
    /// forwards to.
    /// </summary>
    public interface IElraLia
    {
        List<SystemFile> GetAllDriveLetters();
        List<SystemFile> GetSystemSubFolders(string path);
        void UpdateStorageSettings(string fileServer, string fullPath, long qouteSizeBytes, QuotaType type);
        void ClearStorageSettings(string fileServer, string fullPath, string uncPath);
        void UpdateFolderQuota(string fileServer, string fullPath, long qouteSizeBytes, QuotaType quotaType, string administratorEmail, int? limitPercent);
        void CreateFolder(string fileServer, string fullPath);
        bool IsUserHasNtfsPermissionsOnFolder(string uncPath, string principalName);
        bool IsNtfsPermissionsHasIssues(string uncPath);
        StorageSpaceFolderShare ShareFolder(string fileServer, string fullPath, string shareName, SharePermission[] accounts);
        Quota GetFolderQuota(string fileServer, string fullPath);
        FolderStats GetFolderStats(string fileServer, string fullPath);
        void DeleteFolder(string fileServer, string fullPath);
        bool RenameFolder(string fileServer, string originalPath, string newName);
        bool FolderIsEmpty(string fileServer, string path);
        bool FileExists(string fileServer, string fullPath);
        bool FileOrDirectoryExists(string fileServer, string fullPath);
        List<UserPermission> GetListOfFolderNtfsPermissions(string path);
        ShareAccessPermission[] GetSharedPermissions(string fileServer, string path);
        void RevokeSharedPermissions(string fileServer, string path, string[] accountNames);
        void GrantSharedPermissions(string fileServer, string path, ShareAccessPermission[] permissions);
        FileSystemAccessPermission[] GetNtfsPermissions(string fileServer, string path);
        void RevokeNtfsPermissions(string fileServer, string path, string[] accountNames);
        void GrantNtfsPermissions(string fileServer, string path, FileSystemAccessPermission[] permissions);
        UserPermission[] GetFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions);
        string[] SetFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions, bool isProtected, bool preserveInheritance);
        string[] RemoveFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions, bool isProtected, bool preserveInheritance);
        void ResetFolderNtfsPermissions(string fileServer, string path);
        SystemFile[] Search(string fileServer, string searchText, string[] searchPaths, bool recursive);
        byte[] GetFileBinaryChunk(string fileServer, string path, long offset, int length);
        void UploadFile(string fileServer, string path, byte[] bytes);
        SystemFile GetFile(string fileServer, string path);
        SystemFile[] GetFiles(string fileServer, string path);
        SystemFile[] GetChildItems(string fileServer, string path);
        FileCheckResult[] GetFilesAndDirectoriesRecursive(string path);
        CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength);
        FileAuditRule[] GetAuditRules(string path);
        void AddAuditRulesIfNotExists(string path, FileAuditRule[] fileAuditRules, bool isProtected, bool preserveInheritance);
        bool IsDirectoryReadable(string path);
        void DeleteFile(string fileServer, string path);
        void RemoveShare(string fileServer, string path);
        void ShareSetAbeState(string fileServer, string path, bool enabled);
        void ShareSetEncyptDataAccess(string fileServer, string path, bool enabled);
        bool ShareGetEncyptDataAccessStatus(string fileServer, string path);
        bool ShareGetAbeState(string fileServer, string path);
        void CreateOrUpdateFtpFolder(FtpAccount account, string oldPath, string usersOU, string groupsOU);
        void TestRemoteConnection(string remoteServer);
        bool TestPoolName(string remoteServer, string poolName);
        List<StoragePool> GetStoragePools(string remoteServer, string namePattern);
        List<StorageTier> GetStorageTiers();
        List<StorageTier> GetVolumeStorageTiers(string name);
        StorageTierSize GetStorageTierSize(string name);
        VirtualDisk GetVirtualDisk(string name);
        Volume[] GetVolume(string name);
        void CreateVolume(string name, bool isCSV, string fileSystem, string storagePool, string size, string resiliency);
        void RemoveVirtualDisk(string name);
        void RenameVolume(string name, string newName);
        void ResizeStorageTiers(string name, long performanceSize, long capacitySize);
        void ResizeVirtualDisk(string name, long size);
        List<StoragePerformanceInfo> GetPerformanceInfo();
        bool IsFileServer(string remoteServer, string fileServer);
        List<ClusterResource> GetClusterResources(string resourceName = "*");
        void MoveResourceToFileServer(string resourceName, string fileServer);
        string GetClusterStoragePath();
        bool IsClusterSharedVolume(string volumeName);
        int GetFolderFilesCount(string fileServer, string fullPath);
        UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU);
        void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions);
    }
}
