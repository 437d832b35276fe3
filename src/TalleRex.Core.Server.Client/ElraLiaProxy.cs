/*
 * Forwards file-server, share, NTFS permission, audit, FTP folder, storage pool, tier, virtual
 * disk, volume and cluster operations to a remote service as POST requests and hands back the
 * typed reply. Each method builds its target with EnviromentHelper.GetUri from a fixed
 * "ElraLia/..." route, packs its arguments into a payload, and calls the inherited
 * SendPostRequestAsync with the flag true and a default final argument. The reply is a result
 * object: when IsSuccess is false the method throws whatever GetException returns, otherwise it
 * returns Data, or nothing for the calls made through the non-generic overload. The blocking
 * members route the identical call through AsyncHelpers.RunSync. The class declares no fields, so
 * any state shared between calls lives in the base ServiceProxy.
 */
namespace TalleRex.Core.Server.Client
{
    #region Usings

    using System;
    using global::System;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::TalleRex.Base.BaseProxy.Base;
    using global::TalleRex.Base.BaseProxy.Base.Models;
    using global::TalleRex.Base.BaseProxy.Helpers;
    using global::TalleRex.Providers.Base;
    using TalleRex.Providers.Base.FTP;
    using TalleRex.Providers.Base.HostedSolution.ElraLia;
    using TalleRex.Providers.Base.OS;
    using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
    #endregion

    /// <summary>
    /// Client proxy for the "ElraLia" server endpoints. Every operation is a POST, and
    /// every operation comes as a pair: a blocking method and an awaitable method. Both members of
    /// a pair must send the same route and the same payload shape, so change them together.
    /// </summary>
    public class ElraLiaProxy : ServiceProxy
    {
        /// <summary>
        /// The route takes no arguments, so an empty anonymous object is sent as the payload. The
        /// generic arguments fix the reply type as SystemFile[] and the payload type as object. The
        /// lambda hands RunSync a factory for the request task and gets the finished result back,
        /// so the calling thread waits for the request instead of receiving a task.
        /// </summary>
        public SystemFile[] GetAllDriveLetters()
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetAllDriveLetters"), new { }, true, default));
            // The success check must run before Data is read: on a failed result the exception
            // from GetException is thrown and Data is never touched, so callers see an exception
            // rather than whatever Data happens to hold.
            if (!result.IsSuccess)
                throw result.GetException();
            // No null or length check is made here, so an empty array or a null Data is passed to
            // the caller unchanged.
            return result.Data;
        }

        /// <summary>
        /// Same route, payload and success check as GetAllDriveLetters, but the request is awaited,
        /// so the caller's thread is released while it runs, and a failure surfaces as an exception
        /// when the returned task is awaited.
        /// </summary>
        public async Task<SystemFile[]> GetAllDriveLettersAsync()
        {
            var result = await this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetAllDriveLetters"), new { }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The path string itself is the payload, not a member of an anonymous object, so the
        /// server receives a bare string. Wrapping it as new { path } would change the payload
        /// shape and must then be done in both members of the pair.
        /// </summary>
        public SystemFile[] GetSystemSubFolders(String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetSystemSubFolders"), path, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetSystemSubFolders; it also sends the bare path string, so keep the
        /// two payloads identical.
        /// </summary>
        public async Task<SystemFile[]> GetSystemSubFoldersAsync(String path)
        {
            var result = await this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetSystemSubFolders"), path, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Uses the non-generic SendPostRequestAsync, so only success or failure comes back and
        /// there is no Data to return. An anonymous object takes its member names from the
        /// variables it is built from, so the payload members are fileServer, fullPath,
        /// qouteSizeBytes and type exactly as spelled, and renaming a parameter renames the payload
        /// member.
        /// </summary>
        public void UpdateStorageSettings(String fileServer, String fullPath, Int64 qouteSizeBytes, QuotaType type)
        {
            // qouteSizeBytes is an Int64, so sizes past the Int32 limit travel intact: a 10 GiB
            // quota is 10 × 1073741824 = 10737418240 bytes, about five times Int32.MaxValue
            // (2147483647). The proxy makes no range check, so zero or negative sizes are
            // forwarded as given.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/UpdateStorageSettings"), new { fileServer, fullPath, qouteSizeBytes, type }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of UpdateStorageSettings; the task completes without a value on success
        /// and faults with the exception from GetException on failure.
        /// </summary>
        public async Task UpdateStorageSettingsAsync(String fileServer, String fullPath, Int64 qouteSizeBytes, QuotaType type)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/UpdateStorageSettings"), new { fileServer, fullPath, qouteSizeBytes, type }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends both a fullPath and a uncPath for the same folder; the proxy neither checks that
        /// they agree nor fills one in from the other, and null values are forwarded as they are.
        /// </summary>
        public void ClearStorageSettings(String fileServer, String fullPath, String uncPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ClearStorageSettings"), new { fileServer, fullPath, uncPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ClearStorageSettings with the same three-member payload.
        /// </summary>
        public async Task ClearStorageSettingsAsync(String fileServer, String fullPath, String uncPath)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ClearStorageSettings"), new { fileServer, fullPath, uncPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// limitPercent is nullable, so a caller can leave the threshold out: with limitPercent
        /// null the anonymous object still has a limitPercent member, whose value is null. No range
        /// check is made here, so a value such as 150 or -5 is forwarded unchanged, as is an empty
        /// or null administratorEmail.
        /// </summary>
        public void UpdateFolderQuota(String fileServer, String fullPath, Int64 qouteSizeBytes, QuotaType type, String administratorEmail, Int32? limitPercent)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/UpdateFolderQuota"), new { fileServer, fullPath, qouteSizeBytes, type, administratorEmail, limitPercent }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of UpdateFolderQuota; keep the six payload members and their names in
        /// step with the blocking member.
        /// </summary>
        public async Task UpdateFolderQuotaAsync(String fileServer, String fullPath, Int64 qouteSizeBytes, QuotaType type, String administratorEmail, Int32? limitPercent)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/UpdateFolderQuota"), new { fileServer, fullPath, qouteSizeBytes, type, administratorEmail, limitPercent }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Nothing is returned on success, so the caller learns that the request succeeded only
        /// from the absence of an exception.
        /// </summary>
        public void CreateFolder(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/CreateFolder"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of CreateFolder.
        /// </summary>
        public async Task CreateFolderAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/CreateFolder"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// A failed request and a false answer are different outcomes: failure throws, while false
        /// is returned only when the server reports success and Data is false. The check is keyed
        /// on uncPath and principalName alone; there is no fileServer member in this payload.
        /// </summary>
        public Boolean IsUserHasNtfsPermissionsOnFolder(String uncPath, String principalName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsUserHasNtfsPermissionsOnFolder"), new { uncPath, principalName }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of IsUserHasNtfsPermissionsOnFolder with the same two-member payload.
        /// </summary>
        public async Task<Boolean> IsUserHasNtfsPermissionsOnFolderAsync(String uncPath, String principalName)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsUserHasNtfsPermissionsOnFolder"), new { uncPath, principalName }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends uncPath as a bare string, like GetSystemSubFolders, so the payload is a single
        /// string value rather than an object with a uncPath member.
        /// </summary>
        public Boolean IsNtfsPermissionsHasIssues(String uncPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsNtfsPermissionsHasIssues"), uncPath, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of IsNtfsPermissionsHasIssues; it too sends the bare string.
        /// </summary>
        public async Task<Boolean> IsNtfsPermissionsHasIssuesAsync(String uncPath)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsNtfsPermissionsHasIssues"), uncPath, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The accounts array travels inside the payload object; the proxy does not substitute an
        /// empty array for null or drop duplicate entries. The created share description comes back
        /// as Data.
        /// </summary>
        public StorageSpaceFolderShare ShareFolder(String fileServer, String fullPath, String shareName, SharePermission[] accounts)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<StorageSpaceFolderShare, object>(this.EnviromentHelper.GetUri("ElraLia/ShareFolder"), new { fileServer, fullPath, shareName, accounts }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of ShareFolder.
        /// </summary>
        public async Task<StorageSpaceFolderShare> ShareFolderAsync(String fileServer, String fullPath, String shareName, SharePermission[] accounts)
        {
            var result = await this.SendPostRequestAsync<StorageSpaceFolderShare, object>(this.EnviromentHelper.GetUri("ElraLia/ShareFolder"), new { fileServer, fullPath, shareName, accounts }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Returns the Quota object from Data as is; a successful reply with a null Data gives the
        /// caller null rather than an exception.
        /// </summary>
        public Quota GetFolderQuota(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Quota, object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderQuota"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFolderQuota.
        /// </summary>
        public async Task<Quota> GetFolderQuotaAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync<Quota, object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderQuota"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same fileServer and fullPath payload as GetFolderQuota, sent to a different route, with
        /// a FolderStats reply.
        /// </summary>
        public FolderStats GetFolderStats(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<FolderStats, object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderStats"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFolderStats.
        /// </summary>
        public async Task<FolderStats> GetFolderStatsAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync<FolderStats, object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderStats"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Does not ask FolderIsEmpty first; any emptiness check before deleting is left to the
        /// caller.
        /// </summary>
        public void DeleteFolder(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/DeleteFolder"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of DeleteFolder.
        /// </summary>
        public async Task DeleteFolderAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/DeleteFolder"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The payload names the folder by originalPath and gives only newName for the target. A
        /// failed request throws, while a completed request whose Data is false returns false, so
        /// callers have to handle both outcomes.
        /// </summary>
        public Boolean RenameFolder(String fileServer, String originalPath, String newName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/RenameFolder"), new { fileServer, originalPath, newName }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of RenameFolder.
        /// </summary>
        public async Task<Boolean> RenameFolderAsync(String fileServer, String originalPath, String newName)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/RenameFolder"), new { fileServer, originalPath, newName }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The folder member here is named path, not fullPath as in most folder routes, so the
        /// payload member names differ between routes that take similar arguments.
        /// </summary>
        public Boolean FolderIsEmpty(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/FolderIsEmpty"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of FolderIsEmpty; it uses the same path member name.
        /// </summary>
        public async Task<Boolean> FolderIsEmptyAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/FolderIsEmpty"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// FileExists and FileOrDirectoryExists send identical payloads to different routes, so
        /// choosing the wrong method changes only the server-side test, not anything the proxy
        /// does.
        /// </summary>
        public Boolean FileExists(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/FileExists"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of FileExists.
        /// </summary>
        public async Task<Boolean> FileExistsAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/FileExists"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same fileServer and fullPath payload as FileExists, sent to its own route.
        /// </summary>
        public Boolean FileOrDirectoryExists(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/FileOrDirectoryExists"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of FileOrDirectoryExists.
        /// </summary>
        public async Task<Boolean> FileOrDirectoryExistsAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/FileOrDirectoryExists"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Takes only a bare path string and no fileServer, unlike GetNtfsPermissions, which sends
        /// both in an object.
        /// </summary>
        public UserPermission[] GetListOfFolderNtfsPermissions(String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetListOfFolderNtfsPermissions"), path, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetListOfFolderNtfsPermissions.
        /// </summary>
        public async Task<UserPermission[]> GetListOfFolderNtfsPermissionsAsync(String path)
        {
            var result = await this.SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetListOfFolderNtfsPermissions"), path, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Returns ShareAccessPermission[], the same element type that GrantSharedPermissions
        /// accepts, so a read, edit and write-back cycle lines up at the type level.
        /// </summary>
        public ShareAccessPermission[] GetSharedPermissions(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ShareAccessPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetSharedPermissions"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetSharedPermissions.
        /// </summary>
        public async Task<ShareAccessPermission[]> GetSharedPermissionsAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<ShareAccessPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetSharedPermissions"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Revocation names accounts only by string, while granting takes full
        /// ShareAccessPermission entries; an empty or null accountNames array is forwarded without
        /// a check.
        /// </summary>
        public void RevokeSharedPermissions(String fileServer, String path, String[] accountNames)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RevokeSharedPermissions"), new { fileServer, path, accountNames }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RevokeSharedPermissions.
        /// </summary>
        public async Task RevokeSharedPermissionsAsync(String fileServer, String path, String[] accountNames)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RevokeSharedPermissions"), new { fileServer, path, accountNames }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends the permission entries in a permissions member next to fileServer and path;
        /// nothing is returned on success.
        /// </summary>
        public void GrantSharedPermissions(String fileServer, String path, ShareAccessPermission[] permissions)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/GrantSharedPermissions"), new { fileServer, path, permissions }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of GrantSharedPermissions.
        /// </summary>
        public async Task GrantSharedPermissionsAsync(String fileServer, String path, ShareAccessPermission[] permissions)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/GrantSharedPermissions"), new { fileServer, path, permissions }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The NTFS counterpart of GetSharedPermissions, returning FileSystemAccessPermission[],
        /// the element type that GrantNtfsPermissions accepts.
        /// </summary>
        public FileSystemAccessPermission[] GetNtfsPermissions(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<FileSystemAccessPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetNtfsPermissions"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetNtfsPermissions.
        /// </summary>
        public async Task<FileSystemAccessPermission[]> GetNtfsPermissionsAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<FileSystemAccessPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetNtfsPermissions"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same payload shape as RevokeSharedPermissions but a different route, so the two revoke
        /// calls differ only in their route strings.
        /// </summary>
        public void RevokeNtfsPermissions(String fileServer, String path, String[] accountNames)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RevokeNtfsPermissions"), new { fileServer, path, accountNames }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RevokeNtfsPermissions.
        /// </summary>
        public async Task RevokeNtfsPermissionsAsync(String fileServer, String path, String[] accountNames)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RevokeNtfsPermissions"), new { fileServer, path, accountNames }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Same payload shape as GrantSharedPermissions, with FileSystemAccessPermission entries
        /// instead of share entries.
        /// </summary>
        public void GrantNtfsPermissions(String fileServer, String path, FileSystemAccessPermission[] permissions)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/GrantNtfsPermissions"), new { fileServer, path, permissions }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of GrantNtfsPermissions.
        /// </summary>
        public async Task GrantNtfsPermissionsAsync(String fileServer, String path, FileSystemAccessPermission[] permissions)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/GrantNtfsPermissions"), new { fileServer, path, permissions }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The caller's permissions array goes out in the payload and the answer comes back as a
        /// separate Data value; the proxy does not merge the two or write anything into the
        /// caller's array.
        /// </summary>
        public UserPermission[] GetFolderNtfsPermissions(String fileServer, String fullPath, UserPermission[] permissions)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderNtfsPermissions"), new { fileServer, fullPath, permissions }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFolderNtfsPermissions.
        /// </summary>
        public async Task<UserPermission[]> GetFolderNtfsPermissionsAsync(String fileServer, String fullPath, UserPermission[] permissions)
        {
            var result = await this.SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderNtfsPermissions"), new { fileServer, fullPath, permissions }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// isProtected and preserveInheritance are forwarded exactly as given; the proxy applies no
        /// rule between them. The String[] reply is returned as is, and a null or empty one is not
        /// turned into an error.
        /// </summary>
        public String[] SetFolderNtfsPermissions(String fileServer, String fullPath, UserPermission[] permissions, Boolean isProtected, Boolean preserveInheritance)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<String[], object>(this.EnviromentHelper.GetUri("ElraLia/SetFolderNtfsPermissions"), new { fileServer, fullPath, permissions, isProtected, preserveInheritance }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of SetFolderNtfsPermissions.
        /// </summary>
        public async Task<String[]> SetFolderNtfsPermissionsAsync(String fileServer, String fullPath, UserPermission[] permissions, Boolean isProtected, Boolean preserveInheritance)
        {
            var result = await this.SendPostRequestAsync<String[], object>(this.EnviromentHelper.GetUri("ElraLia/SetFolderNtfsPermissions"), new { fileServer, fullPath, permissions, isProtected, preserveInheritance }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Payload and reply shape are identical to SetFolderNtfsPermissions; only the route
        /// differs, so a slip in the route string would silently swap setting for removal.
        /// </summary>
        public String[] RemoveFolderNtfsPermissions(String fileServer, String fullPath, UserPermission[] permissions, Boolean isProtected, Boolean preserveInheritance)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<String[], object>(this.EnviromentHelper.GetUri("ElraLia/RemoveFolderNtfsPermissions"), new { fileServer, fullPath, permissions, isProtected, preserveInheritance }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of RemoveFolderNtfsPermissions.
        /// </summary>
        public async Task<String[]> RemoveFolderNtfsPermissionsAsync(String fileServer, String fullPath, UserPermission[] permissions, Boolean isProtected, Boolean preserveInheritance)
        {
            var result = await this.SendPostRequestAsync<String[], object>(this.EnviromentHelper.GetUri("ElraLia/RemoveFolderNtfsPermissions"), new { fileServer, fullPath, permissions, isProtected, preserveInheritance }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Takes only fileServer and path; no permission list is sent, so what the reset produces
        /// is decided entirely by the server.
        /// </summary>
        public void ResetFolderNtfsPermissions(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ResetFolderNtfsPermissions"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ResetFolderNtfsPermissions.
        /// </summary>
        public async Task ResetFolderNtfsPermissionsAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ResetFolderNtfsPermissions"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// searchPaths and recursive travel with searchText in one object, and the matches come
        /// back as a single SystemFile[]; no paging or result limit is applied by the proxy.
        /// </summary>
        public SystemFile[] Search(String fileServer, String searchText, String[] searchPaths, Boolean recursive)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/Search"), new { fileServer, searchText, searchPaths, recursive }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of Search.
        /// </summary>
        public async Task<SystemFile[]> SearchAsync(String fileServer, String searchText, String[] searchPaths, Boolean recursive)
        {
            var result = await this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/Search"), new { fileServer, searchText, searchPaths, recursive }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// offset is an Int64, so positions past 2 GiB can be sent, while length is an Int32. For
        /// example the third 65536-byte chunk starts at offset 2 × 65536 = 131072. The proxy
        /// neither checks nor adjusts either value and returns Data as is, so a short or empty
        /// array reaches the caller unchanged.
        /// </summary>
        public Byte[] GetFileBinaryChunk(String fileServer, String path, Int64 offset, Int32 length)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Byte[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFileBinaryChunk"), new { fileServer, path, offset, length }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFileBinaryChunk.
        /// </summary>
        public async Task<Byte[]> GetFileBinaryChunkAsync(String fileServer, String path, Int64 offset, Int32 length)
        {
            var result = await this.SendPostRequestAsync<Byte[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFileBinaryChunk"), new { fileServer, path, offset, length }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The whole bytes array goes into one payload; this method does not split the content into
        /// chunks, so the full content is handed to a single request.
        /// </summary>
        public void UploadFile(String fileServer, String path, Byte[] bytes)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/UploadFile"), new { fileServer, path, bytes }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of UploadFile.
        /// </summary>
        public async Task UploadFileAsync(String fileServer, String path, Byte[] bytes)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/UploadFile"), new { fileServer, path, bytes }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Returns one SystemFile from Data; a successful reply with a null Data returns null.
        /// </summary>
        public SystemFile GetFile(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemFile, object>(this.EnviromentHelper.GetUri("ElraLia/GetFile"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFile.
        /// </summary>
        public async Task<SystemFile> GetFileAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<SystemFile, object>(this.EnviromentHelper.GetUri("ElraLia/GetFile"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// GetFiles and GetChildItems send the same fileServer and path payload to different routes
        /// and both return SystemFile[].
        /// </summary>
        public SystemFile[] GetFiles(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFiles"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFiles.
        /// </summary>
        public async Task<SystemFile[]> GetFilesAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFiles"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same payload as GetFiles, sent to the GetChildItems route.
        /// </summary>
        public SystemFile[] GetChildItems(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetChildItems"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetChildItems.
        /// </summary>
        public async Task<SystemFile[]> GetChildItemsAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("ElraLia/GetChildItems"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the path as a bare string, with no fileServer, and returns the whole result as one
        /// FileCheckResult[] in a single reply.
        /// </summary>
        public FileCheckResult[] GetFilesAndDirectoriesRecursive(String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<FileCheckResult[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFilesAndDirectoriesRecursive"), path, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFilesAndDirectoriesRecursive.
        /// </summary>
        public async Task<FileCheckResult[]> GetFilesAndDirectoriesRecursiveAsync(String path)
        {
            var result = await this.SendPostRequestAsync<FileCheckResult[], object>(this.EnviromentHelper.GetUri("ElraLia/GetFilesAndDirectoriesRecursive"), path, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends a whole CloudFilesReportItem as the folder member together with maxDefinedLength,
        /// and returns the items the server reports; the proxy does not check the length value.
        /// </summary>
        public CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, Int32 maxDefinedLength)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<CloudFilesReportItem[], object>(this.EnviromentHelper.GetUri("ElraLia/FindErrorsInFolder"), new { folder, maxDefinedLength }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of FindErrorsInFolder.
        /// </summary>
        public async Task<CloudFilesReportItem[]> FindErrorsInFolderAsync(CloudFilesReportItem folder, Int32 maxDefinedLength)
        {
            var result = await this.SendPostRequestAsync<CloudFilesReportItem[], object>(this.EnviromentHelper.GetUri("ElraLia/FindErrorsInFolder"), new { folder, maxDefinedLength }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the path as a bare string; the rules come back as FileAuditRule[], the element
        /// type AddAuditRulesIfNotExists accepts.
        /// </summary>
        public FileAuditRule[] GetAuditRules(String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<FileAuditRule[], object>(this.EnviromentHelper.GetUri("ElraLia/GetAuditRules"), path, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetAuditRules.
        /// </summary>
        public async Task<FileAuditRule[]> GetAuditRulesAsync(String path)
        {
            var result = await this.SendPostRequestAsync<FileAuditRule[], object>(this.EnviromentHelper.GetUri("ElraLia/GetAuditRules"), path, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The payload has no fileServer member, only path, the rule array and the two inheritance
        /// flags; any comparison with rules already present is left to the server.
        /// </summary>
        public void AddAuditRulesIfNotExists(String path, FileAuditRule[] fileAuditRules, Boolean isProtected, Boolean preserveInheritance)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/AddAuditRulesIfNotExists"), new { path, fileAuditRules, isProtected, preserveInheritance }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of AddAuditRulesIfNotExists.
        /// </summary>
        public async Task AddAuditRulesIfNotExistsAsync(String path, FileAuditRule[] fileAuditRules, Boolean isProtected, Boolean preserveInheritance)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/AddAuditRulesIfNotExists"), new { path, fileAuditRules, isProtected, preserveInheritance }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends the path as a bare string; false is returned only on a successful reply, while a
        /// failed request throws.
        /// </summary>
        public Boolean IsDirectoryReadable(String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsDirectoryReadable"), path, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of IsDirectoryReadable.
        /// </summary>
        public async Task<Boolean> IsDirectoryReadableAsync(String path)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsDirectoryReadable"), path, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same fileServer and path payload as FolderIsEmpty, sent to the DeleteFile route; nothing
        /// is returned on success.
        /// </summary>
        public void DeleteFile(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/DeleteFile"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of DeleteFile.
        /// </summary>
        public async Task DeleteFileAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/DeleteFile"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Names the share by fileServer and fullPath rather than by a share name.
        /// </summary>
        public void RemoveShare(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RemoveShare"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RemoveShare.
        /// </summary>
        public async Task RemoveShareAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RemoveShare"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// ShareSetAbeState and ShareGetAbeState form a setter and getter pair over the same
        /// fileServer and path members; the setter adds only the enabled flag.
        /// </summary>
        public void ShareSetAbeState(String fileServer, String path, Boolean enabled)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ShareSetAbeState"), new { fileServer, path, enabled }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ShareSetAbeState.
        /// </summary>
        public async Task ShareSetAbeStateAsync(String fileServer, String path, Boolean enabled)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ShareSetAbeState"), new { fileServer, path, enabled }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Same payload shape as ShareSetAbeState, sent to its own route; the route string is
        /// spelled exactly as the server route it targets.
        /// </summary>
        public void ShareSetEncyptDataAccess(String fileServer, String path, Boolean enabled)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ShareSetEncyptDataAccess"), new { fileServer, path, enabled }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ShareSetEncyptDataAccess.
        /// </summary>
        public async Task ShareSetEncyptDataAccessAsync(String fileServer, String path, Boolean enabled)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ShareSetEncyptDataAccess"), new { fileServer, path, enabled }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Getter matching ShareSetEncyptDataAccess, reading the state back as a Boolean from Data.
        /// </summary>
        public Boolean ShareGetEncyptDataAccessStatus(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/ShareGetEncyptDataAccessStatus"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of ShareGetEncyptDataAccessStatus.
        /// </summary>
        public async Task<Boolean> ShareGetEncyptDataAccessStatusAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/ShareGetEncyptDataAccessStatus"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Getter matching ShareSetAbeState.
        /// </summary>
        public Boolean ShareGetAbeState(String fileServer, String path)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/ShareGetAbeState"), new { fileServer, path }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of ShareGetAbeState.
        /// </summary>
        public async Task<Boolean> ShareGetAbeStateAsync(String fileServer, String path)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/ShareGetAbeState"), new { fileServer, path }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the whole FtpAccount object along with oldPath and the two OU strings in one
        /// payload; nothing is returned on success.
        /// </summary>
        public void CreateOrUpdateFtpFolder(FtpAccount account, String oldPath, String usersOU, String groupsOU)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/CreateOrUpdateFtpFolder"), new { account, oldPath, usersOU, groupsOU }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of CreateOrUpdateFtpFolder.
        /// </summary>
        public async Task CreateOrUpdateFtpFolderAsync(FtpAccount account, String oldPath, String usersOU, String groupsOU)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/CreateOrUpdateFtpFolder"), new { account, oldPath, usersOU, groupsOU }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends remoteServer as a bare string and returns nothing, so the test result is conveyed
        /// only by whether an exception is thrown.
        /// </summary>
        public void TestRemoteConnection(String remoteServer)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/TestRemoteConnection"), remoteServer, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of TestRemoteConnection; a failed test faults the returned task.
        /// </summary>
        public async Task TestRemoteConnectionAsync(String remoteServer)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/TestRemoteConnection"), remoteServer, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Unlike TestRemoteConnection, this returns a Boolean, so a pool-name check that completes
        /// with a false answer does not throw.
        /// </summary>
        public Boolean TestPoolName(String remoteServer, String poolName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/TestPoolName"), new { remoteServer, poolName }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of TestPoolName.
        /// </summary>
        public async Task<Boolean> TestPoolNameAsync(String remoteServer, String poolName)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/TestPoolName"), new { remoteServer, poolName }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// namePattern is forwarded as given; the proxy does no filtering of its own on the
        /// returned pools.
        /// </summary>
        public StoragePool[] GetStoragePools(String remoteServer, String namePattern)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<StoragePool[], object>(this.EnviromentHelper.GetUri("ElraLia/GetStoragePools"), new { remoteServer, namePattern }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetStoragePools.
        /// </summary>
        public async Task<StoragePool[]> GetStoragePoolsAsync(String remoteServer, String namePattern)
        {
            var result = await this.SendPostRequestAsync<StoragePool[], object>(this.EnviromentHelper.GetUri("ElraLia/GetStoragePools"), new { remoteServer, namePattern }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// No arguments, so an empty anonymous object is sent, as in GetAllDriveLetters.
        /// </summary>
        public StorageTier[] GetStorageTiers()
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<StorageTier[], object>(this.EnviromentHelper.GetUri("ElraLia/GetStorageTiers"), new { }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetStorageTiers.
        /// </summary>
        public async Task<StorageTier[]> GetStorageTiersAsync()
        {
            var result = await this.SendPostRequestAsync<StorageTier[], object>(this.EnviromentHelper.GetUri("ElraLia/GetStorageTiers"), new { }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the name as a bare string and returns the tiers as an array.
        /// </summary>
        public StorageTier[] GetVolumeStorageTiers(String name)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<StorageTier[], object>(this.EnviromentHelper.GetUri("ElraLia/GetVolumeStorageTiers"), name, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetVolumeStorageTiers.
        /// </summary>
        public async Task<StorageTier[]> GetVolumeStorageTiersAsync(String name)
        {
            var result = await this.SendPostRequestAsync<StorageTier[], object>(this.EnviromentHelper.GetUri("ElraLia/GetVolumeStorageTiers"), name, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the name as a bare string and returns a single StorageTierSize from Data.
        /// </summary>
        public StorageTierSize GetStorageTierSize(String name)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<StorageTierSize, object>(this.EnviromentHelper.GetUri("ElraLia/GetStorageTierSize"), name, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetStorageTierSize.
        /// </summary>
        public async Task<StorageTierSize> GetStorageTierSizeAsync(String name)
        {
            var result = await this.SendPostRequestAsync<StorageTierSize, object>(this.EnviromentHelper.GetUri("ElraLia/GetStorageTierSize"), name, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the name as a bare string; one VirtualDisk comes back from Data.
        /// </summary>
        public VirtualDisk GetVirtualDisk(String name)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<VirtualDisk, object>(this.EnviromentHelper.GetUri("ElraLia/GetVirtualDisk"), name, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetVirtualDisk.
        /// </summary>
        public async Task<VirtualDisk> GetVirtualDiskAsync(String name)
        {
            var result = await this.SendPostRequestAsync<VirtualDisk, object>(this.EnviromentHelper.GetUri("ElraLia/GetVirtualDisk"), name, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Although it takes one name, the reply type is Volume[], so callers receive an array and
        /// may get zero or several entries.
        /// </summary>
        public Volume[] GetVolume(String name)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Volume[], object>(this.EnviromentHelper.GetUri("ElraLia/GetVolume"), name, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetVolume.
        /// </summary>
        public async Task<Volume[]> GetVolumeAsync(String name)
        {
            var result = await this.SendPostRequestAsync<Volume[], object>(this.EnviromentHelper.GetUri("ElraLia/GetVolume"), name, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// size and resiliency are strings here, unlike the Int64 sizes of ResizeVirtualDisk and
        /// ResizeStorageTiers, so the proxy neither parses nor validates the size text before
        /// sending it.
        /// </summary>
        public void CreateVolume(String name, Boolean isCSV, String fileSystem, String storagePool, String size, String resiliency)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/CreateVolume"), new { name, isCSV, fileSystem, storagePool, size, resiliency }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of CreateVolume.
        /// </summary>
        public async Task CreateVolumeAsync(String name, Boolean isCSV, String fileSystem, String storagePool, String size, String resiliency)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/CreateVolume"), new { name, isCSV, fileSystem, storagePool, size, resiliency }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends the name as a bare string; nothing is returned on success.
        /// </summary>
        public void RemoveVirtualDisk(String name)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RemoveVirtualDisk"), name, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RemoveVirtualDisk.
        /// </summary>
        public async Task RemoveVirtualDiskAsync(String name)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RemoveVirtualDisk"), name, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends the current name and newName; nothing is returned on success.
        /// </summary>
        public void RenameVolume(String name, String newName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RenameVolume"), new { name, newName }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RenameVolume.
        /// </summary>
        public async Task RenameVolumeAsync(String name, String newName)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/RenameVolume"), new { name, newName }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Both sizes are Int64 values forwarded unchanged; for example a 1 TiB capacity tier is
        /// 1099511627776 bytes, far past Int32.MaxValue.
        /// </summary>
        public void ResizeStorageTiers(String name, Int64 performanceSize, Int64 capacitySize)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ResizeStorageTiers"), new { name, performanceSize, capacitySize }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ResizeStorageTiers.
        /// </summary>
        public async Task ResizeStorageTiersAsync(String name, Int64 performanceSize, Int64 capacitySize)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ResizeStorageTiers"), new { name, performanceSize, capacitySize }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// size is an Int64 forwarded unchanged; the proxy does not compare it with the current
        /// disk size.
        /// </summary>
        public void ResizeVirtualDisk(String name, Int64 size)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ResizeVirtualDisk"), new { name, size }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of ResizeVirtualDisk.
        /// </summary>
        public async Task ResizeVirtualDiskAsync(String name, Int64 size)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/ResizeVirtualDisk"), new { name, size }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// No arguments, so an empty anonymous object is sent; the readings come back as one array.
        /// </summary>
        public StoragePerformanceInfo[] GetPerformanceInfo()
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<StoragePerformanceInfo[], object>(this.EnviromentHelper.GetUri("ElraLia/GetPerformanceInfo"), new { }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetPerformanceInfo.
        /// </summary>
        public async Task<StoragePerformanceInfo[]> GetPerformanceInfoAsync()
        {
            var result = await this.SendPostRequestAsync<StoragePerformanceInfo[], object>(this.EnviromentHelper.GetUri("ElraLia/GetPerformanceInfo"), new { }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends both remoteServer and fileServer; false is a completed answer, while a failed
        /// request throws.
        /// </summary>
        public Boolean IsFileServer(String remoteServer, String fileServer)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsFileServer"), new { remoteServer, fileServer }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of IsFileServer.
        /// </summary>
        public async Task<Boolean> IsFileServerAsync(String remoteServer, String fileServer)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsFileServer"), new { remoteServer, fileServer }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// No arguments, so an empty anonymous object is sent; the resources come back as one
        /// array.
        /// </summary>
        public ClusterResource[] GetClusterResources()
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ClusterResource[], object>(this.EnviromentHelper.GetUri("ElraLia/GetClusterResources"), new { }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetClusterResources.
        /// </summary>
        public async Task<ClusterResource[]> GetClusterResourcesAsync()
        {
            var result = await this.SendPostRequestAsync<ClusterResource[], object>(this.EnviromentHelper.GetUri("ElraLia/GetClusterResources"), new { }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends resourceName and fileServer; nothing is returned on success.
        /// </summary>
        public void MoveResourceToFileServer(String resourceName, String fileServer)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/MoveResourceToFileServer"), new { resourceName, fileServer }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of MoveResourceToFileServer.
        /// </summary>
        public async Task MoveResourceToFileServerAsync(String resourceName, String fileServer)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/MoveResourceToFileServer"), new { resourceName, fileServer }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Returns the String in Data as is, so a successful reply carrying null or an empty string
        /// reaches the caller without an error.
        /// </summary>
        public String GetClusterStoragePath()
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<String, object>(this.EnviromentHelper.GetUri("ElraLia/GetClusterStoragePath"), new { }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetClusterStoragePath.
        /// </summary>
        public async Task<String> GetClusterStoragePathAsync()
        {
            var result = await this.SendPostRequestAsync<String, object>(this.EnviromentHelper.GetUri("ElraLia/GetClusterStoragePath"), new { }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends volumeName as a bare string and returns the Boolean from Data.
        /// </summary>
        public Boolean IsClusterSharedVolume(String volumeName)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsClusterSharedVolume"), volumeName, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of IsClusterSharedVolume.
        /// </summary>
        public async Task<Boolean> IsClusterSharedVolumeAsync(String volumeName)
        {
            var result = await this.SendPostRequestAsync<Boolean, object>(this.EnviromentHelper.GetUri("ElraLia/IsClusterSharedVolume"), volumeName, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The reply type is Int32, so the count cannot exceed 2147483647; the value is returned
        /// exactly as it comes back in Data.
        /// </summary>
        public Int32 GetFolderFilesCount(String fileServer, String fullPath)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Int32, object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderFilesCount"), new { fileServer, fullPath }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFolderFilesCount.
        /// </summary>
        public async Task<Int32> GetFolderFilesCountAsync(String fileServer, String fullPath)
        {
            var result = await this.SendPostRequestAsync<Int32, object>(this.EnviromentHelper.GetUri("ElraLia/GetFolderFilesCount"), new { fileServer, fullPath }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the caller's users array with path and usersOU, and returns a separate
        /// UserPermission[] from Data without merging it into the input.
        /// </summary>
        public UserPermission[] GetGroupPermissions(String path, UserPermission[] users, String usersOU)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetGroupPermissions"), new { path, users, usersOU }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of GetGroupPermissions.
        /// </summary>
        public async Task<UserPermission[]> GetGroupPermissionsAsync(String path, UserPermission[] users, String usersOU)
        {
            var result = await this.SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("ElraLia/GetGroupPermissions"), new { path, users, usersOU }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// bool and Boolean name the same type, so resetChildPermissions is sent like the other
        /// Boolean members; nothing is returned on success.
        /// </summary>
        public void GrantGroupPermissions(String path, UserPermission[] users, String usersOU, bool resetChildPermissions)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/GrantGroupPermissions"), new { path, users, usersOU, resetChildPermissions }, true, default));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of GrantGroupPermissions; keep its four payload members in step with the
        /// blocking member.
        /// </summary>
        public async Task GrantGroupPermissionsAsync(String path, UserPermission[] users, String usersOU, bool resetChildPermissions)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("ElraLia/GrantGroupPermissions"), new { path, users, usersOU, resetChildPermissions }, true, default);
            if (!result.IsSuccess)
                throw result.GetException();
        }
    }
}
