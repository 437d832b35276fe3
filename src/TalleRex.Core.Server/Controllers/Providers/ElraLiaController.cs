/*
 * Exposes the operations of an IElraLia provider as authenticated HTTP POST actions. The actions
 * cover drive and folder browsing, quotas, shares, NTFS and audit permissions, file transfer, FTP
 * folders and S2D cluster storage. Every action takes the same path: it reads the lazily resolved
 * Provider property, forwards its arguments unchanged and returns the provider's result. Results
 * that come back as sequences are first turned into arrays. The controller checks no input and
 * catches no exceptions, so provider failures reach the caller as request errors.
 */
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Both attributes apply to every action below: each needs an authenticated caller and is
    /// reached at the controller name followed by the method name, for example POST
    /// ElraLia/GetFolderQuota.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class ElraLiaController : ApiControllerBase
    {
        #region Private variables

        /// <summary>
        /// Cache for the provider that the Provider property fills on first use; it stays null
        /// until some action runs.
        /// </summary>
        private IElraLia _provider;

        #endregion

        #region Constructors

        /// <summary>
        /// Nothing is resolved here. Building the controller does no provider lookup, so a request
        /// only pays for resolution when an action actually runs.
        /// </summary>
        public ElraLiaController(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #endregion

        #region Properties

        private IElraLia Provider
        {
            get
            {
                // The ?? assignment calls GetProvider only while the field is null. After a
                // non-null result, every later action on this controller instance reuses it, while
                // a null result is requested again on the next access.
                return _provider ??
                       (_provider = GetProvider<IElraLia>());
            }
        }

        #endregion

        #region Actions
        #region ElraLia

        /// <summary>
        /// Like every action in this class it accepts only POST, including read-only queries such
        /// as this one.
        /// </summary>
        [HttpPost]
        public SystemFile[] GetAllDriveLetters()
        {
            var data = Provider.GetAllDriveLetters();
            // ToArray turns the provider's sequence into an array for the response, and the
            // null-conditional operator passes a null result through as null instead of throwing.
            return data?.ToArray();
        }

        [HttpPost]
        public SystemFile[] GetSystemSubFolders(string path)
        {
            var data = Provider.GetSystemSubFolders(path);
            return data?.ToArray();
        }

        /// <summary>
        /// The size argument is forwarded as a long byte count under the name qouteSizeBytes, and
        /// the QuotaType value passes through unchanged. As a void action, a normal return gives
        /// the caller an empty success response.
        /// </summary>
        [HttpPost]
        public void UpdateStorageSettings(string fileServer, string fullPath, long qouteSizeBytes, QuotaType type)
        {
            Provider.UpdateStorageSettings(fileServer, fullPath, qouteSizeBytes, type);
        }

        [HttpPost]
        public void ClearStorageSettings(string fileServer, string fullPath, string uncPath)
        {
            Provider.ClearStorageSettings(fileServer, fullPath, uncPath);
        }

        /// <summary>
        /// limitPercent is nullable, so callers may omit it. The null reaches the provider
        /// unchanged rather than being replaced by a default here.
        /// </summary>
        [HttpPost]
        public void UpdateFolderQuota(string fileServer, string fullPath, long qouteSizeBytes, QuotaType type, string administratorEmail, int? limitPercent)
        {
            Provider.UpdateFolderQuota(fileServer, fullPath, qouteSizeBytes, type, administratorEmail, limitPercent);
        }

        [HttpPost]
        public void CreateFolder(string fileServer, string fullPath)
        {
            Provider.CreateFolder(fileServer, fullPath);
        }

        /// <summary>
        /// The boolean answer comes straight from the provider. No path or principal format is
        /// checked before the call.
        /// </summary>
        [HttpPost]
        public bool IsUserHasNtfsPermissionsOnFolder(string uncPath,string principalName)
        {
            return Provider.IsUserHasNtfsPermissionsOnFolder(uncPath, principalName);
        }
        
        [HttpPost]
        public bool IsNtfsPermissionsHasIssues(string uncPath)
        {
            return Provider.IsNtfsPermissionsHasIssues(uncPath);
        }

        /// <summary>
        /// The accounts array is handed over as received. The returned share object is whatever the
        /// provider builds for the new share.
        /// </summary>
        [HttpPost]
        public StorageSpaceFolderShare ShareFolder(string fileServer, string fullPath, string shareName,
            SharePermission[] accounts)
        {
            return Provider.ShareFolder(fileServer, fullPath, shareName, accounts);
        }

        [HttpPost]
        public Quota GetFolderQuota(string fileServer, string fullPath)
        {
            return Provider.GetFolderQuota(fileServer, fullPath);
        }

        [HttpPost]
        public FolderStats GetFolderStats(string fileServer, string fullPath)
        {
            return Provider.GetFolderStats(fileServer, fullPath);
        }

        /// <summary>
        /// Deletion runs with no emptiness or existence check in this layer; FolderIsEmpty and
        /// FileOrDirectoryExists below are separate calls a client can make first.
        /// </summary>
        [HttpPost]
        public void DeleteFolder(string fileServer, string fullPath)
        {
            Provider.DeleteFolder(fileServer, fullPath);
        }

        [HttpPost]
        public bool RenameFolder(string fileServer, string originalPath, string newName)
        {
            return Provider.RenameFolder(fileServer, originalPath, newName);
        }

        [HttpPost]
        public bool FolderIsEmpty(string fileServer, string path)
        {
            return Provider.FolderIsEmpty(fileServer, path);
        }

        [HttpPost]
        public bool FileExists(string fileServer, string fullPath)
        {
            return Provider.FileExists(fileServer, fullPath);
        }

        [HttpPost]
        public bool FileOrDirectoryExists(string fileServer, string fullPath)
        {
            return Provider.FileOrDirectoryExists(fileServer, fullPath);
        }




        [HttpPost]
        public UserPermission[] GetListOfFolderNtfsPermissions(string path)
        {
            // Unlike GetNtfsPermissions below, this variant takes a bare path with no file server,
            // and its result needs the same array conversion as the drive-letter list.
            return Provider.GetListOfFolderNtfsPermissions(path)?.ToArray();
        }

        /// <summary>
        /// The provider's result is returned as is, with no conversion, because it already matches
        /// the array return type.
        /// </summary>
        [HttpPost]
        public ShareAccessPermission[] GetSharedPermissions(string fileServer, string path)
        {
            return Provider.GetSharedPermissions(fileServer, path);
        }

        [HttpPost]
        public void RevokeSharedPermissions(string fileServer, string path, string[] accountNames)
        {
            Provider.RevokeSharedPermissions(fileServer, path, accountNames);
        }

        [HttpPost]
        public void GrantSharedPermissions(string fileServer, string path, ShareAccessPermission[] permissions)
        {
            Provider.GrantSharedPermissions(fileServer, path, permissions);
        }

        [HttpPost]
        public FileSystemAccessPermission[] GetNtfsPermissions(string fileServer, string path)
        {
            return Provider.GetNtfsPermissions(fileServer, path);
        }

        [HttpPost]
        public void RevokeNtfsPermissions(string fileServer, string path, string[] accountNames)
        {
            Provider.RevokeNtfsPermissions(fileServer, path, accountNames);
        }

        [HttpPost]
        public void GrantNtfsPermissions(string fileServer, string path, FileSystemAccessPermission[] permissions)
        {
            Provider.GrantNtfsPermissions(fileServer, path, permissions);
        }

        /// <summary>
        /// The caller's permissions array is an input to the provider call and is not changed here;
        /// the returned array is the provider's result.
        /// </summary>
        [HttpPost]
        public UserPermission[] GetFolderNtfsPermissions(string fileServer, string fullPath,UserPermission[] permissions)
        {
            return Provider.GetFolderNtfsPermissions(fileServer, fullPath, permissions);
        }

        /// <summary>
        /// isProtected and preserveInheritance are forwarded as given. The returned strings come
        /// from the provider and are not read by this controller.
        /// </summary>
        [HttpPost]
        public string[] SetFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions, bool isProtected, bool preserveInheritance)
        {
            return Provider.SetFolderNtfsPermissions(fileServer, fullPath, permissions, isProtected, preserveInheritance);
        }

        [HttpPost]
        public string[] RemoveFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions, bool isProtected, bool preserveInheritance)
        {
            return Provider.RemoveFolderNtfsPermissions(fileServer, fullPath, permissions, isProtected, preserveInheritance);
        }

        [HttpPost]
        public void ResetFolderNtfsPermissions(string fileServer, string path)
        {
            Provider.ResetFolderNtfsPermissions(fileServer, path);
        }





        /// <summary>
        /// searchPaths and recursive go through as received, so how far the search reaches is
        /// decided entirely by the provider.
        /// </summary>
        [HttpPost]
        public SystemFile[] Search(string fileServer, string searchText, string[] searchPaths, bool recursive)
        {
            return Provider.Search(fileServer, searchText, searchPaths, recursive);
        }

        /// <summary>
        /// offset is a long, so positions past int.MaxValue can be requested, while length is an
        /// int, which caps one request at int.MaxValue bytes. Larger reads take repeated calls with
        /// advancing offsets.
        /// </summary>
        [HttpPost]
        public byte[] GetFileBinaryChunk(string fileServer, string path, long offset, int length)
        {
            return Provider.GetFileBinaryChunk(fileServer, path, offset, length);
        }

        /// <summary>
        /// The whole file content arrives as one byte array in a single request, so the upload size
        /// is bounded by what one request can carry.
        /// </summary>
        [HttpPost]
        public void UploadFile(string fileServer, string path, byte[] bytes)
        {
            Provider.UploadFile(fileServer, path, bytes);
        }

        [HttpPost]
        public SystemFile GetFile(string fileServer, string path)
        {
            return Provider.GetFile(fileServer, path);
        }

        /// <summary>
        /// This is the only virtual action, so a derived controller can replace how file listings
        /// are produced while the other actions keep the plain forwarding.
        /// </summary>
        [HttpPost]
        public virtual SystemFile[] GetFiles(string fileServer, string path)
        {
            return Provider.GetFiles(fileServer, path);
        }

        [HttpPost]
        public SystemFile[] GetChildItems(string fileServer, string path)
        {
            return Provider.GetChildItems(fileServer, path);
        }

        [HttpPost]
        public FileCheckResult[] GetFilesAndDirectoriesRecursive(string path)
        {
            return Provider.GetFilesAndDirectoriesRecursive(path);
        }

        /// <summary>
        /// The folder report item and maxDefinedLength are passed to the provider, which produces
        /// the error items; no length rule is applied here.
        /// </summary>
        [HttpPost]
        public CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength)
        {
            return Provider.FindErrorsInFolder(folder, maxDefinedLength);
        }

        [HttpPost]
        public FileAuditRule[] GetAuditRules(string path)
        {
            return Provider.GetAuditRules(path);
        }

        /// <summary>
        /// The add-if-missing behaviour is entirely the provider's; this action only forwards the
        /// rules and the two inheritance flags.
        /// </summary>
        [HttpPost]
        public void AddAuditRulesIfNotExists(string path, FileAuditRule[] fileAuditRules, bool isProtected,
            bool preserveInheritance)
        {
            Provider.AddAuditRulesIfNotExists(path, fileAuditRules, isProtected, preserveInheritance);
        }

        [HttpPost]
        public bool IsDirectoryReadable(string path)
        {
            return Provider.IsDirectoryReadable(path);
        }

        [HttpPost]
        public void DeleteFile(string fileServer, string path)
        {
            Provider.DeleteFile(fileServer, path);
        }

        [HttpPost]
        public void RemoveShare(string fileServer, string fullPath)
        {
            Provider.RemoveShare(fileServer, fullPath);
        }

        #endregion

        #region Sofs

        /// <summary>
        /// The Sofs actions come in set/get pairs for the same share path. A client that sets a
        /// flag and then reads it back reaches the provider twice.
        /// </summary>
        [HttpPost]
        public void ShareSetAbeState(string fileServer, string path, bool enabled)
        {
            Provider.ShareSetAbeState(fileServer, path, enabled);
        }

        [HttpPost]
        public void ShareSetEncyptDataAccess(string fileServer, string path, bool enabled)
        {
            Provider.ShareSetEncyptDataAccess(fileServer, path, enabled);
        }

        [HttpPost]
        public bool ShareGetEncyptDataAccessStatus(string fileServer, string path)
        {
            return Provider.ShareGetEncyptDataAccessStatus(fileServer, path);
        }

        [HttpPost]
        public bool ShareGetAbeState(string fileServer, string path)
        {
            return Provider.ShareGetAbeState(fileServer, path);
        }

        #endregion

        #region FTP

        /// <summary>
        /// oldPath and the two OU strings go through with the FTP account, so create or update is
        /// decided by the provider.
        /// </summary>
        [HttpPost]
        public void CreateOrUpdateFtpFolder(FtpAccount account, string oldPath, string usersOU, string groupsOU)
        {
            Provider.CreateOrUpdateFtpFolder(account, oldPath, usersOU, groupsOU);
        }

        #endregion

        #region S2D

        /// <summary>
        /// There is no return value. Success shows as a normal empty response and a failed
        /// connection only as an exception propagating to the caller.
        /// </summary>
        [HttpPost]
        public void TestRemoteConnection(string remoteServer)
        {
            Provider.TestRemoteConnection(remoteServer);
        }

        [HttpPost]
        public bool TestPoolName(string remoteServer, string poolName)
        {
            return Provider.TestPoolName(remoteServer,poolName);
        }

        [HttpPost]
        public StoragePool[] GetStoragePools(string remoteServer, string namePattern)
        {
            // namePattern is forwarded as given, and the resulting pools are turned into an array,
            // with null kept as null.
            return Provider.GetStoragePools(remoteServer, namePattern)?.ToArray();
        }

        [HttpPost]
        public StorageTier[] GetStorageTiers()
        {
            var data = Provider.GetStorageTiers();
            return data?.ToArray();
        }

        [HttpPost]
        public StorageTier[] GetVolumeStorageTiers(string name)
        {
            var data = Provider.GetVolumeStorageTiers(name);
            return data?.ToArray();
        }

        [HttpPost]
        public StorageTierSize GetStorageTierSize(string name)
        {
            return Provider.GetStorageTierSize(name);
        }

        [HttpPost]
        public VirtualDisk GetVirtualDisk(string name)
        {
            return Provider.GetVirtualDisk(name);
        }

        [HttpPost]
        public Volume[] GetVolume(string name)
        {
            return Provider.GetVolume(name);
        }

        /// <summary>
        /// size and resiliency are strings, not numbers, so any parsing or validation of them
        /// happens in the provider.
        /// </summary>
        [HttpPost]
        public void CreateVolume(string name, bool isCSV, string fileSystem, string storagePool, string size,
            string resiliency)
        {
            Provider.CreateVolume(name, isCSV, fileSystem, storagePool, size, resiliency);
        }

        [HttpPost]
        public void RemoveVirtualDisk(string name)
        {
            Provider.RemoveVirtualDisk(name);
        }

        [HttpPost]
        public void RenameVolume(string name, string newName)
        {
            Provider.RenameVolume(name, newName);
        }

        /// <summary>
        /// Both tier sizes are longs, passed as a pair in one call so the performance and capacity
        /// tiers change together.
        /// </summary>
        [HttpPost]
        public void ResizeStorageTiers(string name, long performanceSize, long capacitySize)
        {
            Provider.ResizeStorageTiers(name, performanceSize, capacitySize);
        }

        [HttpPost]
        public void ResizeVirtualDisk(string name, long size)
        {
            Provider.ResizeVirtualDisk(name, size);
        }

        [HttpPost]
        public StoragePerformanceInfo[] GetPerformanceInfo()
        {
            return Provider.GetPerformanceInfo()?.ToArray();
        }

        [HttpPost]
        public bool IsFileServer(string remoteServer, string fileServer)
        {
            return Provider.IsFileServer(remoteServer, fileServer);
        }

        [HttpPost]
        public ClusterResource[] GetClusterResources()
        {
            // The pattern is fixed to "*", so callers cannot filter and always get the result for
            // that wildcard.
            return Provider.GetClusterResources("*")?.ToArray();
        }

        [HttpPost]
        public void MoveResourceToFileServer(string resourceName, string fileServer)
        {
            Provider.MoveResourceToFileServer(resourceName, fileServer);
        }

        [HttpPost]
        public string GetClusterStoragePath()
        {
            return Provider.GetClusterStoragePath();
        }

        [HttpPost]
        public bool IsClusterSharedVolume(string volumeName)
        {
            return Provider.IsClusterSharedVolume(volumeName);
        }

        [HttpPost]
        public int GetFolderFilesCount(string fileServer, string fullPath)
        {
            return Provider.GetFolderFilesCount(fileServer, fullPath);
        }

        /// <summary>
        /// users and usersOU are inputs that define which group permissions the provider evaluates
        /// for the path; the array is returned unmodified by this layer.
        /// </summary>
        [HttpPost]
        public UserPermission[] GetGroupPermissions(string path, UserPermission[] users,string usersOU)
        {
            return Provider.GetGroupPermissions(path, users, usersOU);
        }

        /// <summary>
        /// resetChildPermissions is forwarded as received, so any effect on subfolders comes from
        /// the provider.
        /// </summary>
        [HttpPost]
        public void GrantGroupPermissions(string path, UserPermission[] users,string usersOU, bool resetChildPermissions)
        {
            Provider.GrantGroupPermissions(path, users, usersOU, resetChildPermissions);
        }

        #endregion

        #endregion
    }
}
