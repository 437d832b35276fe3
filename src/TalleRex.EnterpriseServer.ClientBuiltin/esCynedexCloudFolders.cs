/*
 * Exposes the cloud-folder operations of an esCynedexCloudFoldersController as awaitable methods
 * for callers that want a Task-based API. Every public method builds a lambda that calls the
 * matching synchronous method on the one controller held in _base. It runs that lambda with
 * Task.Run on a thread-pool thread and awaits it, so the result or any exception thrown by the
 * controller reaches the caller through the returned Task. Arguments are forwarded unchanged and
 * in the same order. A few methods add one conversion step: turning the returned collection into
 * an array with ToArray, or an int array into a list. No method takes a cancellation token, so
 * once started each call runs until the controller method returns.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// The only state is _base. Two wrappers built over the same interface each create their own
    /// controller object, so nothing is shared between them at this level.
    /// </summary>
    public class esCynedexCloudFolders
    {
        /// <summary>
        /// Set once in the constructor and never reassigned, so every method of one instance goes
        /// through the same controller. Each call runs on a pool thread, so calls started without
        /// awaiting the previous one can run on this object at the same time.
        /// </summary>
        private readonly esCynedexCloudFoldersController _base;

        /// <summary>
        /// The given interface is handed to a new controller rather than stored here. Nothing
        /// checks it for null, so the controller's constructor decides what a null argument does.
        /// </summary>
        public esCynedexCloudFolders(ICynedexCloudFoldersController enterpriseStorageController)
        {
            _base = new esCynedexCloudFoldersController(enterpriseStorageController);
        }

        /// <summary>
        /// Awaiting Task.Run over a synchronous call frees the calling thread but occupies a pool
        /// thread for the whole call. The await then resumes on the captured context, if any, and
        /// yields the int the controller returned.
        /// </summary>
        public async Task<int> AddWebDavAccessTokenAsync(WebDavAccessToken webDavAccessToken)
        {
            return await Task.Run(() =>
            {
                return _base.AddWebDavAccessToken(webDavAccessToken);
            });
        }

        /// <summary>
        /// Task.Run takes the Action overload here, so the returned Task carries no value. It
        /// completes when the controller call returns and faults if that call throws.
        /// </summary>
        public async Task DeleteExpiredWebDavAccessTokensAsync()
        {
            await Task.Run(() =>
            {
                _base.DeleteExpiredWebDavAccessTokens();
            });
        }

        /// <summary>
        /// The id is forwarded without a range check, so zero or a negative value is passed to the
        /// controller as is. What the controller returns for an unknown id, including null, is
        /// handed back unchanged.
        /// </summary>
        public async Task<WebDavAccessToken> GetWebDavAccessTokenByIdAsync(int id)
        {
            return await Task.Run(() =>
            {
                return _base.GetWebDavAccessTokenById(id);
            });
        }

        /// <summary>
        /// Guid is a value type and the parameter is never reassigned, so the lambda hands the
        /// controller exactly the value the caller passed.
        /// </summary>
        public async Task<WebDavAccessToken> GetWebDavAccessTokenByAccessTokenAsync(Guid accessToken)
        {
            return await Task.Run(() =>
            {
                return _base.GetWebDavAccessTokenByAccessToken(accessToken);
            });
        }

        /// <summary>
        /// The bool comes straight from the controller. An exception during the check faults the
        /// task instead of producing false.
        /// </summary>
        public async Task<bool> CheckFileServicesInstallationAsync(int serviceId)
        {
            return await Task.Run(() =>
            {
                return _base.CheckFileServicesInstallation(serviceId);
            });
        }

        public async Task<SystemFile> GetEnterpriseFolderAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolder(itemId, folderName);
            });
        }

        /// <summary>
        /// This is the same lookup as GetEnterpriseFolderAsync, with three flags passed straight
        /// through. The wrapper doesn't combine or validate them, so all three false is forwarded
        /// just like any other mix.
        /// </summary>
        public async Task<SystemFile> GetEnterpriseFolderV2Async(int itemId, string folderName, bool loadMappedDriveInfo, bool loadUsages, bool loadRules)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolderV2(itemId, folderName, loadMappedDriveInfo, loadUsages, loadRules);
            });
        }

        /// <summary>
        /// The FolderStats instance the controller returns is handed back as is, with no copying or
        /// post-processing here.
        /// </summary>
        public async Task<FolderStats> GetEnterpriseFolderStatsAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolderStats(itemId, folderName);
            });
        }

        public async Task<SystemFile> GetEnterpriseFolderWithExtraDataAsync(int itemId, string folderName, bool loadDriveMapInfo)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolderWithExtraData(itemId, folderName, loadDriveMapInfo);
            });
        }

        /// <summary>
        /// The result is the controller's ResultObject. If the controller reports a failure in that
        /// object instead of throwing, the Task still completes normally, and the caller must
        /// inspect the object to detect it.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> CreateEnterpriseFolderAsync(int itemId, string folderName, int quota, QuotaType quotaType, bool addDefaultGroup, string driveLetter)
        {
            return await Task.Run(() =>
            {
                return _base.CreateEnterpriseFolder(itemId, folderName, quota, quotaType, addDefaultGroup, driveLetter);
            });
        }

        /// <summary>
        /// As with creation, success of the Task only means the controller returned. The outcome of
        /// the delete is carried by the returned ResultObject.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteEnterpriseFolderAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.DeleteEnterpriseFolder(itemId, folderName);
            });
        }

        /// <summary>
        /// Returns the permissions object from the controller unchanged. The caller can hand that
        /// same object back to the permission-setting methods below.
        /// </summary>
        public async Task<EsPermissionsWithHash> GetEnterpriseFolderPermissionsAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolderPermissions(itemId, folderName);
            });
        }

        public async Task<EsPermissionsWithHash> GetEnterpriseFolderPermissionsWithMembersAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolderPermissionsWithMembers(itemId, folderName);
            });
        }

        /// <summary>
        /// The lambda captures the same selectedFolders array reference the caller passed, not a
        /// copy of its elements. Changing the array before the controller reads it changes what the
        /// controller sees.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> RemoveSharedFoldersAccessAsync(int itemId, string[] selectedFolders, string accountName)
        {
            return await Task.Run(() =>
            {
                return _base.RemoveSharedFoldersAccess(itemId, selectedFolders, accountName);
            });
        }

        /// <summary>
        /// The task only signals that the controller call returned or threw. This wrapper produces
        /// no per-folder result.
        /// </summary>
        public async Task FixFoldersPermissionsAsync(int itemId)
        {
            await Task.Run(() =>
            {
                _base.FixFoldersPermissions(itemId);
            });
        }

        public async Task FixFolderPermissionsAsync(int itemId, string folderName)
        {
            await Task.Run(() =>
            {
                _base.FixFolderPermissions(itemId, folderName);
            });
        }

        /// <summary>
        /// Awaiting this task waits only until the controller method returns. Any work that method
        /// hands off elsewhere is not tracked or awaited by this wrapper.
        /// </summary>
        public async Task FixFolderPermissionsBackgroundAsync(int itemId, string folderName)
        {
            await Task.Run(() =>
            {
                _base.FixFolderPermissionsBackground(itemId, folderName);
            });
        }

        public async Task<TalleRex.Providers.Base.HostedSolution.ExchangeAccount[]> SearchESAccountsAsync(int itemId, string filterColumn, string filterValue, string sortColumn)
        {
            // ToArray is applied after the await to the value the controller returned, which gives
            // the ExchangeAccount[] this signature promises. The conversion runs on the resumed
            // context, not on the pool thread.
            return (await Task.Run(() =>
            {
                return _base.SearchESAccounts(itemId, filterColumn, filterValue, sortColumn);
            })).ToArray();
        }

        /// <summary>
        /// Same shape as SearchESAccountsAsync: all four filter and sort strings go through
        /// untouched, and the controller's result is converted with ToArray after the await.
        /// </summary>
        public async Task<TalleRex.Providers.Base.HostedSolution.ExchangeAccount[]> SearchESAccountsWithPermissionsAsync(int itemId, string filterColumn, string filterValue, string sortColumn)
        {
            return (await Task.Run(() =>
            {
                return _base.SearchESAccountsWithPermissions(itemId, filterColumn, filterValue, sortColumn);
            })).ToArray();
        }

        /// <summary>
        /// getWebDavRules defaults to false, so callers that omit it get false forwarded. startRow
        /// and maximumRows get no range checks here, which leaves the paging rules to the
        /// controller.
        /// </summary>
        public async Task<SystemFilesPaged> GetEnterpriseFoldersPagedAsync(int itemId, bool loadUsagesData, bool loadMappedDrives, int personalFolderAccountId, string filterValue, string sortColumn, int startRow, int maximumRows, bool getWebDavRules = false)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFoldersPaged(itemId, loadUsagesData, loadMappedDrives, personalFolderAccountId, filterValue, sortColumn, startRow, maximumRows, getWebDavRules);
            });
        }

        /// <summary>
        /// The default for getWebDavRules is false, as in the paged variant. The result goes
        /// through ToArray after the await to match the SystemFile[] return type.
        /// </summary>
        public async Task<SystemFile[]> GetEnterpriseSharedFoldersFastAsync(int itemId, bool getWebDavRules = false)
        {
            return (await Task.Run(() =>
            {
                return _base.GetEnterpriseSharedFoldersFast(itemId, getWebDavRules);
            })).ToArray();
        }

        /// <summary>
        /// Looks up folders by login string rather than by item id. The returned collection is
        /// converted to an array after the await.
        /// </summary>
        public async Task<SystemFile[]> GetUserFoldersAsync(string login, bool onlyMappedDriveFolders)
        {
            return (await Task.Run(() =>
            {
                return _base.GetUserFolders(login, onlyMappedDriveFolders);
            })).ToArray();
        }

        public async Task<bool> HasAnyFolderAssignedAsync(string login)
        {
            return await Task.Run(() =>
            {
                return _base.HasAnyFolderAssigned(login);
            });
        }

        /// <summary>
        /// throwOnError is only forwarded. Whatever the controller throws, regardless of the flag,
        /// surfaces from the await as the task's exception.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.StorageSpaces.UserFoldersOutcome> GetUserFoldersWithErrorsAsync(string login, bool onlyMappedDriveFolders, string[] mappedDrivesUrls, bool throwOnError)
        {
            return await Task.Run(() =>
            {
                return _base.GetUserFoldersWithErrors(login, onlyMappedDriveFolders, mappedDrivesUrls, throwOnError);
            });
        }

        /// <summary>
        /// Returns the SystemFile the controller produces for the rename. Both names are forwarded
        /// unchanged, so identical old and new names reach the controller as they are.
        /// </summary>
        public async Task<SystemFile> RenameEnterpriseFolderAsync(int itemId, string oldName, string newName)
        {
            return await Task.Run(() =>
            {
                return _base.RenameEnterpriseFolder(itemId, oldName, newName);
            });
        }

        public async Task<bool> CheckUsersDomainExistsAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.CheckUsersDomainExists(itemId);
            });
        }

        /// <summary>
        /// The settings come back as whatever string the controller returns. The wrapper doesn't
        /// parse or check them.
        /// </summary>
        public async Task<string> GetWebDavPortalUserSettingsByAccountIdAsync(int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetWebDavPortalUserSettingsByAccountId(accountId);
            });
        }

        /// <summary>
        /// The settings string is stored through the controller exactly as given. No format check
        /// happens at this level.
        /// </summary>
        public async Task UpdateWebDavPortalUserSettingsAsync(int accountId, string settings)
        {
            await Task.Run(() =>
            {
                _base.UpdateWebDavPortalUserSettings(accountId, settings);
            });
        }

        /// <summary>
        /// Unlike the search methods above, this one returns the controller's SystemFile[] directly
        /// with no ToArray step. The searchPaths array is captured by reference.
        /// </summary>
        public async Task<SystemFile[]> SearchFilesAsync(int itemId, string[] searchPaths, string searchText, string userPrincipalName, bool recursive)
        {
            return await Task.Run(() =>
            {
                return _base.SearchFiles(itemId, searchPaths, searchText, userPrincipalName, recursive);
            });
        }

        public async Task<SystemFile[]> GetFolderChildItemsAsync(string login, string path)
        {
            return await Task.Run(() =>
            {
                return _base.GetFolderChildItems(login, path);
            });
        }

        /// <summary>
        /// Both share flags are forwarded together in one call. Setting one without the other means
        /// passing the current value of the second.
        /// </summary>
        public async Task SetEsFolderShareSettingsAsync(int itemId, string folderName, bool abeIsEnabled, bool edaIsEnabled)
        {
            await Task.Run(() =>
            {
                _base.SetEsFolderShareSettings(itemId, folderName, abeIsEnabled, edaIsEnabled);
            });
        }

        /// <summary>
        /// All four chart inputs are forwarded unchanged. isSystemLevelMode is just a flag passed
        /// along, with no branching in this wrapper.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart> GetResourcesDataAsync(int itemId, string resourceCategory, string resourceGroup, bool isSystemLevelMode)
        {
            return await Task.Run(() =>
            {
                return _base.GetResourcesData(itemId, resourceCategory, resourceGroup, isSystemLevelMode);
            });
        }

        /// <summary>
        /// The returned ResultObject, not the Task state, tells whether the conversion succeeded,
        /// as with the other ResultObject methods here.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetFolderAsPersonalAsync(int itemId, int accountId, string sourceFolderName, string personalFolderName)
        {
            return await Task.Run(() =>
            {
                return _base.SetFolderAsPersonal(itemId, accountId, sourceFolderName, personalFolderName);
            });
        }

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> CreatePersonalFolderAsync(int itemId, int accountId, string folderName, int quota, QuotaType quotaType)
        {
            return await Task.Run(() =>
            {
                return _base.CreatePersonalFolder(itemId, accountId, folderName, quota, quotaType);
            });
        }

        /// <summary>
        /// Deletion is keyed by item, account and folder name together. Mismatched values are
        /// passed through and left for the controller to reject or handle.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeletePersonalFolderAsync(int itemId, int accountId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.DeletePersonalFolder(itemId, accountId, folderName);
            });
        }

        /// <summary>
        /// Keyed by folder id alone, unlike most methods here, which take an item id plus folder
        /// name.
        /// </summary>
        public async Task DetachFolderAsync(int folderId)
        {
            await Task.Run(() =>
            {
                _base.DetachFolder(folderId);
            });
        }

        public async Task<SystemFile> GetPersonalFolderAsync(int itemId, int accountId, bool loadUsage)
        {
            return await Task.Run(() =>
            {
                return _base.GetPersonalFolder(itemId, accountId, loadUsage);
            });
        }

        public async Task<FolderStats> GetPersonalFolderStatsAsync(int itemId, int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetPersonalFolderStats(itemId, accountId);
            });
        }

        /// <summary>
        /// Paging inputs go through unchecked. The SystemFilesPaged object comes back exactly as
        /// the controller built it.
        /// </summary>
        public async Task<SystemFilesPaged> GetPersonalFoldersPagedAsync(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage)
        {
            return await Task.Run(() =>
            {
                return _base.GetPersonalFoldersPaged(itemId, filterValue, sortColumn, startRow, maximumRows, loadUsage);
            });
        }

        /// <summary>
        /// accountId is an int while newAccountId is a string. Both are forwarded as typed, with no
        /// conversion between them.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ReassignPersonalFolderPermissionsAsync(int itemId, string driveLetter, SystemFile folder, int accountId, string newAccountId)
        {
            return await Task.Run(() =>
            {
                return _base.ReassignPersonalFolderPermissions(itemId, driveLetter, folder, accountId, newAccountId);
            });
        }

        public async Task MakeFolderSharedAsync(int folderId)
        {
            await Task.Run(() =>
            {
                _base.MakeFolderShared(folderId);
            });
        }

        /// <summary>
        /// The SystemFile argument is passed by reference. Whether the controller changes it is not
        /// visible from this wrapper.
        /// </summary>
        public async Task SetEnterpriseFolderGeneralSettingsAsync(int itemId, SystemFile folder, bool directoyBrowsingEnabled, int quota, QuotaType quotaType, string driveLetter)
        {
            await Task.Run(() =>
            {
                _base.SetEnterpriseFolderGeneralSettings(itemId, folder, directoyBrowsingEnabled, quota, quotaType, driveLetter);
            });
        }

        /// <summary>
        /// This variant returns no result, while SetEnterpriseFolderPermissionSettingsAsync below
        /// returns the controller's ResultObject. Callers needing an outcome should use that one.
        /// </summary>
        public async Task SetEnterpriseFolderPermissionSettingsBackgroundAsync(int itemId, string folderName, EsPermissionsWithHash folderPermissions)
        {
            await Task.Run(() =>
            {
                _base.SetEnterpriseFolderPermissionSettingsBackground(itemId, folderName, folderPermissions);
            });
        }

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetEnterpriseFolderPermissionSettingsAsync(int itemId, string folderName, EsPermissionsWithHash folderPermissions)
        {
            return await Task.Run(() =>
            {
                return _base.SetEnterpriseFolderPermissionSettings(itemId, folderName, folderPermissions);
            });
        }

        /// <summary>
        /// Returns the controller's OrganizationUser[] directly, with no ToArray step.
        /// </summary>
        public async Task<TalleRex.Providers.Base.HostedSolution.OrganizationUser[]> GetFolderOwaAccountsAsync(int itemId, SystemFile folder)
        {
            return await Task.Run(() =>
            {
                return _base.GetFolderOwaAccounts(itemId, folder);
            });
        }

        public async Task SetFolderOwaAccountsAsync(int itemId, SystemFile folder, TalleRex.Providers.Base.HostedSolution.OrganizationUser[] users)
        {
            await Task.Run(() =>
            {
                _base.SetFolderOwaAccounts(itemId, folder, users);
            });
        }

        /// <summary>
        /// The controller's result goes through ToArray after the await to produce string[].
        /// </summary>
        public async Task<string[]> GetUserEnterpriseFolderWithOwaEditPermissionAsync(int itemId, int[] accountIds)
        {
            return (await Task.Run(() =>
            {
                // Enumerable.ToList builds a new List<int> with the same ids in order; for
                // example, {3, 7} becomes a list holding 3 then 7. A null accountIds makes ToList
                // throw ArgumentNullException inside the task, and that exception surfaces at the
                // await.
                return _base.GetUserEnterpriseFolderWithOwaEditPermission(itemId, System.Linq.Enumerable.ToList(accountIds));
            })).ToArray();
        }

        /// <summary>
        /// The three statistics methods differ only in which controller method they call and which
        /// id they pass. This one uses the item id.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics> GetStatisticsAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetStatistics(itemId);
            });
        }

        public async Task<TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics> GetStatisticsByOrganizationAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetStatisticsByOrganization(itemId);
            });
        }

        /// <summary>
        /// This one takes a package id instead of an item id and calls the package-level statistics
        /// method.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics> GetStatisticsByPackageAsync(int packageId)
        {
            return await Task.Run(() =>
            {
                return _base.GetStatisticsByPackage(packageId);
            });
        }

        /// <summary>
        /// The drive letter, label and folder are passed as given. Conflicts with letters already
        /// in use are left to the controller.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> CreateMappedDriveAsync(int itemId, string driveLetter, string labelAs, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.CreateMappedDrive(itemId, driveLetter, labelAs, folderName);
            });
        }

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteMappedDriveAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.DeleteMappedDrive(itemId, folderName);
            });
        }

        public async Task<MappedDrivesPaged> GetDriveMapsPagedAsync(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetDriveMapsPaged(itemId, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        public async Task<MappedDrivesPaged> GetEnterpriseAbandonedDriveMapsPagedAsync(int itemId, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseAbandonedDriveMapsPaged(itemId, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// foldersPath is captured by reference and forwarded. An empty array still reaches the
        /// controller.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteEnterpriseAbandonedDriveMapsAsync(int itemId, string[] foldersPath)
        {
            return await Task.Run(() =>
            {
                return _base.DeleteEnterpriseAbandonedDriveMaps(itemId, foldersPath);
            });
        }

        /// <summary>
        /// Returns the controller's string[] directly, with no ToArray step.
        /// </summary>
        public async Task<string[]> GetUsedDriveLettersAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetUsedDriveLetters(itemId);
            });
        }

        public async Task<SystemFile[]> GetNotMappedEnterpriseFoldersAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetNotMappedEnterpriseFolders(itemId);
            });
        }

        /// <summary>
        /// The migration candidates are converted with ToArray after the await. filter and sort go
        /// through unchanged.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.StorageSpaces.SpaceMigrationFolder[]> GetMigrationFoldersAsync(int orgId, int destinationCloudServiceId, int destinationSpaceId, string filter, string sort)
        {
            return (await Task.Run(() =>
            {
                return _base.GetMigrationFolders(orgId, destinationCloudServiceId, destinationSpaceId, filter, sort);
            })).ToArray();
        }

        public async Task<TalleRex.EnterpriseServer.Base.StorageSpaces.SpaceMigrationWebsite[]> GetMigrationWebsitesAsync(int packageId, int destinationSpaceId, int destServiceId)
        {
            return (await Task.Run(() =>
            {
                return _base.GetMigrationWebsites(packageId, destinationSpaceId, destServiceId);
            })).ToArray();
        }

        /// <summary>
        /// This is the only method here with no parameters that returns data. Its result is
        /// converted with ToArray after the await.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.Servers.PackageServiceInfo[]> GetWebServicesAsync()
        {
            return (await Task.Run(() =>
            {
                return _base.GetWebServices();
            })).ToArray();
        }

        /// <summary>
        /// Each migration step is a separate call, and this wrapper enforces no order between
        /// steps. Sequencing is left to the caller and the controller.
        /// </summary>
        public async Task MigrationStep1FileStructureAsync(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId)
        {
            await Task.Run(() =>
            {
                _base.MigrationStep1FileStructure(folderIds, destinationCloudServiceId, destinationSpaceId);
            });
        }

        public async Task MigrationStep2ShareAndWebappAsync(int[] folderIds, int destinationCloudServiceId, int destinationSpaceId)
        {
            await Task.Run(() =>
            {
                _base.MigrationStep2ShareAndWebapp(folderIds, destinationCloudServiceId, destinationSpaceId);
            });
        }

        public async Task MigrateWebsitesAsync(int[] siteIds, int destinationSpaceId, int destinationPackageId, int destinationServiceId)
        {
            await Task.Run(() =>
            {
                _base.MigrateWebsites(siteIds, destinationSpaceId, destinationPackageId, destinationServiceId);
            });
        }

        /// <summary>
        /// The siteIds array is forwarded by reference, as in MigrateWebsitesAsync.
        /// </summary>
        public async Task MigrationWebSiteSwitchDNSAsync(int[] siteIds)
        {
            await Task.Run(() =>
            {
                _base.MigrationWebSiteSwitchDNS(siteIds);
            });
        }

        public async Task SwitchRootWebDavFolderToSpaceAsync(int organizationId, int destinationSpaceId, int destinationServiceId)
        {
            await Task.Run(() =>
            {
                _base.SwitchRootWebDavFolderToSpace(organizationId, destinationSpaceId, destinationServiceId);
            });
        }

        /// <summary>
        /// Returns the int count straight from the controller.
        /// </summary>
        public async Task<int> GetEnterpriseFolderFilesCountAsync(int itemId, string folderName)
        {
            return await Task.Run(() =>
            {
                return _base.GetEnterpriseFolderFilesCount(itemId, folderName);
            });
        }

        public async Task<bool> IsPersonalFolderMissingInFileSystemAsync(int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.IsPersonalFolderMissingInFileSystem(accountId);
            });
        }

        /// <summary>
        /// The lambda captures the caller's byte array reference, not a copy of its contents, so
        /// the array should stay unchanged until the task completes.
        /// </summary>
        public async Task UploadFileAsync(string login, string path, byte[] bytes)
        {
            await Task.Run(() =>
            {
                _base.UploadFile(login, path, bytes);
            });
        }

        /// <summary>
        /// Returns whatever byte array the controller produces. The wrapper doesn't copy or check
        /// it.
        /// </summary>
        public async Task<byte[]> GetFileBytesAsync(string login, string path)
        {
            return await Task.Run(() =>
            {
                return _base.GetFileBytes(login, path);
            });
        }

        public async Task<bool> FileExistAsync(string login, string path)
        {
            return await Task.Run(() =>
            {
                return _base.FileExist(login, path);
            });
        }

        public async Task<SystemFile> GetFileAsync(string login, string path)
        {
            return await Task.Run(() =>
            {
                return _base.GetFile(login, path);
            });
        }

        /// <summary>
        /// The task completes when the controller's delete returns. No result is reported, so only
        /// an exception signals failure here.
        /// </summary>
        public async Task DeleteItemAsync(string login, string path)
        {
            await Task.Run(() =>
            {
                _base.DeleteItem(login, path);
            });
        }

        public async Task CreateSubFolderAsync(string login, string path)
        {
            await Task.Run(() =>
            {
                _base.CreateSubFolder(login, path);
            });
        }

        /// <summary>
        /// The new name is forwarded as given. Validating it is left to the controller.
        /// </summary>
        public async Task RenameItemAsync(string login, string path, string newName)
        {
            await Task.Run(() =>
            {
                _base.RenameItem(login, path, newName);
            });
        }
    }
}
