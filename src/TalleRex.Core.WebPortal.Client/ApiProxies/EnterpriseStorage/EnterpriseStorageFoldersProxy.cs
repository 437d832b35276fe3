/*
 * Client-side proxy that fulfils the enterprise storage folders controller contract by turning
 * each interface call into an HTTP POST against the server route of the same name. Every method
 * comes in a pair: a short overload, and one that also forwards an optional cancellation token and
 * timeout to the base helper. Arguments are sent as the body in one of three ways: a filter or
 * model object as is, a single integer as a bare value, or several values wrapped in an anonymous
 * object. Replies are turned back into the interface's return types by the inherited Post, Post<T>
 * or PostNullable<T> helpers, and the proxy keeps no state of its own between calls.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.EnterpriseStorage
{
    /// <summary>
    /// The primary constructor passes the HTTP client factory and navigation manager straight to
    /// ProxyBase, closed over the same controller interface this class implements. Because of that,
    /// a component can depend on IEnterpriseStorageFoldersController and receive this proxy without
    /// knowing whether the call goes over the wire. Adding a member to the interface forces a
    /// matching pair of overloads here.
    /// </summary>
    public class EnterpriseStorageFoldersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IEnterpriseStorageFoldersController>(httpClientFactory, navigationManager), IEnterpriseStorageFoldersController
    {
        #region Proxy methods
        /// <summary>
        /// Posts the filter object itself as the request body, so its properties become the
        /// top-level JSON fields. The generic argument chooses the reply shape: a page of
        /// SharedFolderRow items wrapped in TablePagedDataUi.
        /// </summary>
        public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseFolders(EnterpriseStorageFoldersFilter filter)
        {
            // The route is the fixed controller prefix plus the method name; nothing checks this
            // string at compile time, so a typo or a server-side rename only shows up as a failed
            // request at runtime.
            return await Post<TablePagedDataUi<SharedFolderRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolders", filter);
        }

        /// <summary>
        /// The long overload passes cancellationToken and timeout through unchanged, including
        /// null. What null means for either of them is decided by ProxyBase, not here.
        /// </summary>
        public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseFolders(EnterpriseStorageFoldersFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<SharedFolderRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolders", filter, cancellationToken, timeout);
        }

        /// <summary>
        /// Reuses the Exchange account paged filter to search accounts for enterprise storage. The
        /// reply comes back in the same paged wrapper used for folders, with ExchangeAccountRow
        /// items.
        /// </summary>
        public async Task<TablePagedDataUi<ExchangeAccountRow>> SearchESAccounts(ExchangeAccountTablePagedFilter filter)
        {
            return await Post<TablePagedDataUi<ExchangeAccountRow>>("EnterpriseStorage/EnterpriseStorageFolders/SearchESAccounts", filter);
        }

        public async Task<TablePagedDataUi<ExchangeAccountRow>> SearchESAccounts(ExchangeAccountTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<ExchangeAccountRow>>("EnterpriseStorage/EnterpriseStorageFolders/SearchESAccounts", filter, cancellationToken, timeout);
        }

        /// <summary>
        /// Wraps both arguments in an anonymous object, so the JSON body carries fields named after
        /// the parameters, itemId and folderName, subject to the serializer's naming policy.
        /// Renaming either parameter silently changes the field the server binds to.
        /// </summary>
        public async Task<PermissionWithHashUi> GetEnterpriseFolderPermissions(int itemId, string folderName)
        {
            return await Post<PermissionWithHashUi>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderPermissions", new { itemId, folderName});
        }

        public async Task<PermissionWithHashUi> GetEnterpriseFolderPermissions(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PermissionWithHashUi>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderPermissions", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// The body is identical to GetEnterpriseFolderPermissions, and so is the result type. Only
        /// the route differs, which decides on the server whether member details are filled in.
        /// </summary>
        public async Task<PermissionWithHashUi> GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName)
        {
            return await Post<PermissionWithHashUi>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderPermissionsWithMembers", new { itemId, folderName});
        }

        public async Task<PermissionWithHashUi> GetEnterpriseFolderPermissionsWithMembers(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PermissionWithHashUi>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderPermissionsWithMembers", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends the PermissionWithHashUi as a nested "permissions" field next to itemId and
        /// folderName. A typical flow reads this object from one of the permission getters above,
        /// edits it, then posts it back here. Nothing comes back, because the non-generic Post
        /// deserializes no reply.
        /// </summary>
        public async Task SetEnterpriseFolderPermissions(int itemId, string folderName, PermissionWithHashUi permissions)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetEnterpriseFolderPermissions", new { itemId, folderName, permissions});
        }

        public async Task SetEnterpriseFolderPermissions(int itemId, string folderName, PermissionWithHashUi permissions, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetEnterpriseFolderPermissions", new { itemId, folderName, permissions}, cancellationToken, timeout);
        }

        /// <summary>
        /// Same two-field body as the other single-folder reads. The reply is bound to
        /// FolderExtraData.
        /// </summary>
        public async Task<FolderExtraData> GetEnterpriseFolderExtraData(int itemId, string folderName)
        {
            return await Post<FolderExtraData>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderExtraData", new { itemId, folderName});
        }

        public async Task<FolderExtraData> GetEnterpriseFolderExtraData(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<FolderExtraData>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderExtraData", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Body is only the organization item id and the folder name. The call completes with no
        /// result, so any outcome the server reports has to surface through the base helper rather
        /// than a return value.
        /// </summary>
        public async Task DeleteEnterpriseFolder(int itemId, string folderName)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/DeleteEnterpriseFolder", new { itemId, folderName});
        }

        public async Task DeleteEnterpriseFolder(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/DeleteEnterpriseFolder", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Takes the same paged filter as SearchESAccounts but returns a bare ExchangeAccountRow
        /// array instead of TablePagedDataUi. Callers get no total count and must not treat the
        /// result as one page of a larger set.
        /// </summary>
        public async Task<ExchangeAccountRow[]> SearchESAccountsWithPermissions(ExchangeAccountTablePagedFilter filter)
        {
            return await Post<ExchangeAccountRow[]>("EnterpriseStorage/EnterpriseStorageFolders/SearchESAccountsWithPermissions", filter);
        }

        public async Task<ExchangeAccountRow[]> SearchESAccountsWithPermissions(ExchangeAccountTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeAccountRow[]>("EnterpriseStorage/EnterpriseStorageFolders/SearchESAccountsWithPermissions", filter, cancellationToken, timeout);
        }

        /// <summary>
        /// The single integer is posted as a bare JSON number, not wrapped in an object. The server
        /// action must therefore bind the whole body to one int; wrapping it as { itemId } would
        /// change the contract.
        /// </summary>
        public async Task<bool> CheckUsersDomainExists(int itemId)
        {
            return await Post<bool>("EnterpriseStorage/EnterpriseStorageFolders/CheckUsersDomainExists", itemId);
        }

        public async Task<bool> CheckUsersDomainExists(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("EnterpriseStorage/EnterpriseStorageFolders/CheckUsersDomainExists", itemId, cancellationToken, timeout);
        }

        /// <summary>
        /// The selectedFolders array is serialized as a JSON array under that field name, next to
        /// itemId and accountName. An empty array is still posted as-is; the proxy makes no local
        /// check for it.
        /// </summary>
        public async Task RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/RemoveSharedFoldersAccess", new { itemId, selectedFolders, accountName});
        }

        public async Task RemoveSharedFoldersAccess(int itemId, string[] selectedFolders, string accountName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/RemoveSharedFoldersAccess", new { itemId, selectedFolders, accountName}, cancellationToken, timeout);
        }

        /// <summary>
        /// The three flags are sent as named boolean fields inside the body, next to itemId and
        /// folderName. As named here, they let the caller choose whether mapped-drive information,
        /// usage data and rules are loaded for the SharedFolderEdit. The dUsages field name must
        /// stay as spelled, because it is the JSON key the server reads.
        /// </summary>
        public async Task<SharedFolderEdit> GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo, bool dUsages, bool loadRules)
        {
            return await Post<SharedFolderEdit>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderV2", new { itemId, folderName, loadMappedDriveInfo, dUsages, loadRules});
        }

        public async Task<SharedFolderEdit> GetEnterpriseFolderV2(int itemId, string folderName, bool loadMappedDriveInfo, bool dUsages, bool loadRules, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SharedFolderEdit>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderV2", new { itemId, folderName, loadMappedDriveInfo, dUsages, loadRules}, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the server's file count as an int, deserialized from the reply body.
        /// </summary>
        public async Task<int> GetEnterpriseFolderFilesCount(int itemId, string folderName)
        {
            return await Post<int>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderFilesCount", new { itemId, folderName});
        }

        public async Task<int> GetEnterpriseFolderFilesCount(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolderFilesCount", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the current and the new folder name together and returns the folder as a
        /// SharedFolderEdit. This is one of the few calls that go through PostNullable rather than
        /// Post, so keep that helper in place when editing, because the interface return type alone
        /// does not show the difference.
        /// </summary>
        public async Task<SharedFolderEdit> RenameEnterpriseFolder(int itemId, string folderName, string newFolderName)
        {
            return await PostNullable<SharedFolderEdit>("EnterpriseStorage/EnterpriseStorageFolders/RenameEnterpriseFolder", new { itemId, folderName, newFolderName});
        }

        public async Task<SharedFolderEdit> RenameEnterpriseFolder(int itemId, string folderName, string newFolderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<SharedFolderEdit>("EnterpriseStorage/EnterpriseStorageFolders/RenameEnterpriseFolder", new { itemId, folderName, newFolderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole SharedFolderEdit is nested under "folder", with directoryBrowsingEnabled sent
        /// as its own top-level field rather than inside the folder object.
        /// </summary>
        public async Task SetEnterpriseFolderGeneralSettings(int itemId, SharedFolderEdit folder, bool directoryBrowsingEnabled)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetEnterpriseFolderGeneralSettings", new { itemId, folder, directoryBrowsingEnabled});
        }

        public async Task SetEnterpriseFolderGeneralSettings(int itemId, SharedFolderEdit folder, bool directoryBrowsingEnabled, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetEnterpriseFolderGeneralSettings", new { itemId, folder, directoryBrowsingEnabled}, cancellationToken, timeout);
        }

        /// <summary>
        /// Body carries the folder object and itemId only. Unlike
        /// SetEnterpriseFolderGeneralSettings, no extra flag travels with it.
        /// </summary>
        public async Task SetEsFolderShareSettings(int itemId, SharedFolderEdit folder)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetEsFolderShareSettings", new { itemId, folder});
        }

        public async Task SetEsFolderShareSettings(int itemId, SharedFolderEdit folder, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetEsFolderShareSettings", new { itemId, folder}, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the same two-field body as GetEnterpriseFolderV2 without the three load flags. The
        /// reply is bound to the same SharedFolderEdit type through the non-nullable Post helper.
        /// </summary>
        public async Task<SharedFolderEdit> GetEnterpriseFolder(int itemId, string folderName)
        {
            return await Post<SharedFolderEdit>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolder", new { itemId, folderName});
        }

        public async Task<SharedFolderEdit> GetEnterpriseFolder(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SharedFolderEdit>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseFolder", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Looks up by a storage space folder id, not by organization item and folder name. The id
        /// is posted as a bare number.
        /// </summary>
        public async Task<StorageSpaceFolderUi> GetStorageSpaceFolderById(int folderId)
        {
            return await Post<StorageSpaceFolderUi>("EnterpriseStorage/EnterpriseStorageFolders/GetStorageSpaceFolderById", folderId);
        }

        public async Task<StorageSpaceFolderUi> GetStorageSpaceFolderById(int folderId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<StorageSpaceFolderUi>("EnterpriseStorage/EnterpriseStorageFolders/GetStorageSpaceFolderById", folderId, cancellationToken, timeout);
        }

        /// <summary>
        /// Note that the field names here are storageSpaceFolderId and storageSpaceId, not itemId.
        /// limitPercent is nullable, so an unset value is serialized as a JSON null instead of
        /// being dropped or defaulted to zero.
        /// </summary>
        public async Task UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail, int? limitPercent, int storageSpaceId)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/UpdateStorageSpaceNotifications", new { storageSpaceFolderId, administratorEmail, limitPercent, storageSpaceId});
        }

        public async Task UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail, int? limitPercent, int storageSpaceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/UpdateStorageSpaceNotifications", new { storageSpaceFolderId, administratorEmail, limitPercent, storageSpaceId}, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends itemId and folderName so the server can act on one folder. FixFoldersPermissions
        /// below has no folder name and posts only the bare item id.
        /// </summary>
        public async Task FixFolderPermissions(int itemId, string folderName)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/FixFolderPermissions", new { itemId, folderName});
        }

        public async Task FixFolderPermissions(int itemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/FixFolderPermissions", new { itemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts a single integer as the whole body, the same convention as CheckUsersDomainExists.
        /// </summary>
        public async Task FixFoldersPermissions(int itemId)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/FixFoldersPermissions", itemId);
        }

        public async Task FixFoldersPermissions(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/FixFoldersPermissions", itemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses orgItemId instead of itemId as the field name, so the server action for this route
        /// binds different parameter names than the folder routes above. Both ids travel as
        /// separate top-level fields.
        /// </summary>
        public async Task SetPersonalFolderAsShared(int orgItemId, int accountId)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetPersonalFolderAsShared", new { orgItemId, accountId});
        }

        public async Task SetPersonalFolderAsShared(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetPersonalFolderAsShared", new { orgItemId, accountId}, cancellationToken, timeout);
        }

        /// <summary>
        /// driveLetter is forwarded as a plain string field with no format check on this side.
        /// Whatever the caller passes reaches the server unchanged.
        /// </summary>
        public async Task SetPersonalFolderDriveLetters(int orgItemId, int accountId, string driveLetter)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetPersonalFolderDriveLetters", new { orgItemId, accountId, driveLetter});
        }

        public async Task SetPersonalFolderDriveLetters(int orgItemId, int accountId, string driveLetter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SetPersonalFolderDriveLetters", new { orgItemId, accountId, driveLetter}, cancellationToken, timeout);
        }

        /// <summary>
        /// The bare organization item id is the whole body. The reply is an array of SystemFileUi
        /// entries, one per shared folder returned.
        /// </summary>
        public async Task<SystemFileUi[]> GetEnterpriseSharedFoldersFast(int orgItemId)
        {
            return await Post<SystemFileUi[]>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseSharedFoldersFast", orgItemId);
        }

        public async Task<SystemFileUi[]> GetEnterpriseSharedFoldersFast(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SystemFileUi[]>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseSharedFoldersFast", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Saves a schedule for the file check report. The body nests the report model under
        /// "model" next to orgItemId and packageId, the same shape SendCloudFolderFileCheckReport
        /// uses. Only the route separates saving a schedule from sending the report.
        /// </summary>
        public async Task SaveScheduleCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SaveScheduleCloudFolderFileCheckReport", new { orgItemId, packageId, model});
        }

        public async Task SaveScheduleCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SaveScheduleCloudFolderFileCheckReport", new { orgItemId, packageId, model}, cancellationToken, timeout);
        }

        public async Task SendCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SendCloudFolderFileCheckReport", new { orgItemId, packageId, model});
        }

        public async Task SendCloudFolderFileCheckReport(int orgItemId, int packageId, CloudFolderFileCheckReportModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SendCloudFolderFileCheckReport", new { orgItemId, packageId, model}, cancellationToken, timeout);
        }

        /// <summary>
        /// Drive maps take their own DriveMapsTablePagedFilter, while the abandoned drive map
        /// listing below reuses EnterpriseStorageFoldersFilter. The two filters are not
        /// interchangeable.
        /// </summary>
        public async Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseDriveMapsPaged(DriveMapsTablePagedFilter filter)
        {
            return await Post<TablePagedDataUi<MappedDriveRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseDriveMapsPaged", filter);
        }

        public async Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseDriveMapsPaged(DriveMapsTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<MappedDriveRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseDriveMapsPaged", filter, cancellationToken, timeout);
        }

        /// <summary>
        /// A mapped drive is addressed by organization item id and folder name, not by drive letter
        /// or path.
        /// </summary>
        public async Task DeleteMappedDrive(int orgItemId, string folderName)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/DeleteMappedDrive", new { orgItemId, folderName});
        }

        public async Task DeleteMappedDrive(int orgItemId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/DeleteMappedDrive", new { orgItemId, folderName}, cancellationToken, timeout);
        }

        /// <summary>
        /// Shares its filter type with the folder listings but deserializes the page as
        /// MappedDriveRow items.
        /// </summary>
        public async Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseAbandonedDriveMapsPaged(EnterpriseStorageFoldersFilter filter)
        {
            return await Post<TablePagedDataUi<MappedDriveRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseAbandonedDriveMapsPaged", filter);
        }

        public async Task<TablePagedDataUi<MappedDriveRow>> GetEnterpriseAbandonedDriveMapsPaged(EnterpriseStorageFoldersFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<MappedDriveRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseAbandonedDriveMapsPaged", filter, cancellationToken, timeout);
        }

        /// <summary>
        /// Selected paths go up as a JSON array. The strings are expected to match the paths
        /// returned by GetEnterpriseAbandonedDriveMapsPaged, since nothing here translates them.
        /// </summary>
        public async Task DeleteEnterpriseAbandonedDriveMaps(int orgItemId, string[] selectedPaths)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/DeleteEnterpriseAbandonedDriveMaps", new { orgItemId, selectedPaths});
        }

        public async Task DeleteEnterpriseAbandonedDriveMaps(int orgItemId, string[] selectedPaths, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/DeleteEnterpriseAbandonedDriveMaps", new { orgItemId, selectedPaths}, cancellationToken, timeout);
        }

        /// <summary>
        /// Same bare-id body and result type as GetEnterpriseSharedFoldersFast. Only the server
        /// route decides which folders are listed.
        /// </summary>
        public async Task<SystemFileUi[]> GetNotMappedEnterpriseFolders(int orgItemId)
        {
            return await Post<SystemFileUi[]>("EnterpriseStorage/EnterpriseStorageFolders/GetNotMappedEnterpriseFolders", orgItemId);
        }

        public async Task<SystemFileUi[]> GetNotMappedEnterpriseFolders(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SystemFileUi[]>("EnterpriseStorage/EnterpriseStorageFolders/GetNotMappedEnterpriseFolders", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// The MappedDriveUi model is nested under "model" with the organization item id beside it,
        /// so the server binds two parameters rather than the model alone.
        /// </summary>
        public async Task CreateMappedDrive(int orgItemId, MappedDriveUi model)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/CreateMappedDrive", new { orgItemId, model});
        }

        public async Task CreateMappedDrive(int orgItemId, MappedDriveUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/CreateMappedDrive", new { orgItemId, model}, cancellationToken, timeout);
        }

        /// <summary>
        /// The filter is posted directly and a page of SharedFolderRow items is returned, the same
        /// shape as GetEnterpriseFolders but through a different route.
        /// </summary>
        public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseCloudFoldersPaged(EnterpriseStorageFoldersFilter filter)
        {
            return await Post<TablePagedDataUi<SharedFolderRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseCloudFoldersPaged", filter);
        }

        public async Task<TablePagedDataUi<SharedFolderRow>> GetEnterpriseCloudFoldersPaged(EnterpriseStorageFoldersFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<SharedFolderRow>>("EnterpriseStorage/EnterpriseStorageFolders/GetEnterpriseCloudFoldersPaged", filter, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses PostNullable with a bare orgItemId body. GetStatisticsByPackage mirrors it keyed by
        /// package id, so the two should be changed together.
        /// </summary>
        public async Task<OrganizationStatisticsUi> GetStatisticsByOrganization(int orgItemId)
        {
            return await PostNullable<OrganizationStatisticsUi>("EnterpriseStorage/EnterpriseStorageFolders/GetStatisticsByOrganization", orgItemId);
        }

        public async Task<OrganizationStatisticsUi> GetStatisticsByOrganization(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<OrganizationStatisticsUi>("EnterpriseStorage/EnterpriseStorageFolders/GetStatisticsByOrganization", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the bare organization item id and binds the reply to the chart data type used for
        /// cloud folder resources.
        /// </summary>
        public async Task<CloudFoldersResourcesDataChartUi> GetResourcesData(int orgItemId)
        {
            return await Post<CloudFoldersResourcesDataChartUi>("EnterpriseStorage/EnterpriseStorageFolders/GetResourcesData", orgItemId);
        }

        public async Task<CloudFoldersResourcesDataChartUi> GetResourcesData(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<CloudFoldersResourcesDataChartUi>("EnterpriseStorage/EnterpriseStorageFolders/GetResourcesData", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike most writes here, the SharedFolderAdd model is the entire body rather than nested
        /// in an anonymous object. Its own properties must therefore line up with what the server
        /// action binds.
        /// </summary>
        public async Task CreateEnterpriseFolder(SharedFolderAdd model)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/CreateEnterpriseFolder", model);
        }

        public async Task CreateEnterpriseFolder(SharedFolderAdd model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/CreateEnterpriseFolder", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Reads back the stored file check report schedule as the same
        /// CloudFolderFileCheckReportModel that SaveScheduleCloudFolderFileCheckReport and
        /// SendCloudFolderFileCheckReport post. A read, edit and save round trip therefore keeps
        /// one model type throughout.
        /// </summary>
        public async Task<CloudFolderFileCheckReportModel> GetCloudFolderFileCheckReportScheduleTask(int orgItemId, int packageId)
        {
            return await Post<CloudFolderFileCheckReportModel>("EnterpriseStorage/EnterpriseStorageFolders/GetCloudFolderFileCheckReportScheduleTask", new { orgItemId, packageId});
        }

        public async Task<CloudFolderFileCheckReportModel> GetCloudFolderFileCheckReportScheduleTask(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<CloudFolderFileCheckReportModel>("EnterpriseStorage/EnterpriseStorageFolders/GetCloudFolderFileCheckReportScheduleTask", new { orgItemId, packageId}, cancellationToken, timeout);
        }

        /// <summary>
        /// Counterpart read for the general cloud folder report, returning the
        /// CloudFolderReportModel consumed by the two methods that follow.
        /// </summary>
        public async Task<CloudFolderReportModel> GetCloudFolderReportScheduleTask(int orgItemId, int packageId)
        {
            return await Post<CloudFolderReportModel>("EnterpriseStorage/EnterpriseStorageFolders/GetCloudFolderReportScheduleTask", new { orgItemId, packageId});
        }

        public async Task<CloudFolderReportModel> GetCloudFolderReportScheduleTask(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<CloudFolderReportModel>("EnterpriseStorage/EnterpriseStorageFolders/GetCloudFolderReportScheduleTask", new { orgItemId, packageId}, cancellationToken, timeout);
        }

        /// <summary>
        /// Same three-field body as SaveScheduleCloudFolderFileCheckReport but with a
        /// CloudFolderReportModel. Keep the "model" field name aligned with the server parameter.
        /// </summary>
        public async Task SaveScheduleCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SaveScheduleCloudFolderReport", new { orgItemId, packageId, model});
        }

        public async Task SaveScheduleCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SaveScheduleCloudFolderReport", new { orgItemId, packageId, model}, cancellationToken, timeout);
        }

        /// <summary>
        /// Identical body to SaveScheduleCloudFolderReport. Only the route name tells the server to
        /// send the report instead of storing a schedule.
        /// </summary>
        public async Task SendCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SendCloudFolderReport", new { orgItemId, packageId, model});
        }

        public async Task SendCloudFolderReport(int orgItemId, int packageId, CloudFolderReportModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("EnterpriseStorage/EnterpriseStorageFolders/SendCloudFolderReport", new { orgItemId, packageId, model}, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the package id as a bare number through PostNullable, the same helper
        /// GetStatisticsByOrganization uses, and expects the same OrganizationStatisticsUi reply
        /// shape.
        /// </summary>
        public async Task<OrganizationStatisticsUi> GetStatisticsByPackage(int packageId)
        {
            return await PostNullable<OrganizationStatisticsUi>("EnterpriseStorage/EnterpriseStorageFolders/GetStatisticsByPackage", packageId);
        }

        public async Task<OrganizationStatisticsUi> GetStatisticsByPackage(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<OrganizationStatisticsUi>("EnterpriseStorage/EnterpriseStorageFolders/GetStatisticsByPackage", packageId, cancellationToken, timeout);
        }
        #endregion
    }
}
