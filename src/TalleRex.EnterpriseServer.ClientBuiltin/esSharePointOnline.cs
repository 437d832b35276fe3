using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.EnterpriseServer.Code.SharePointOnline;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using LibraryUserPermission = TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// This is a thin asynchronous facade over esSharePointOnlineController. Each method runs the
    /// matching synchronous controller method on the thread pool and returns its result unchanged
    /// or as a copied array. Arguments are passed through without validation.
    /// </summary>
    public class esSharePointOnline
    {
        /// <summary>
        /// A single controller wrapper serves every call made on this instance. Overlapping awaits
        /// can run on it at the same time from different pool threads.
        /// </summary>
        private readonly esSharePointOnlineController _base;

        public esSharePointOnline(ISharePointOnlineController sharePointOnlineController)
        {
            // The wrapper is built here around the injected controller rather than resolved from
            // the container. Each esSharePointOnline instance therefore owns its own wrapper,
            // while the underlying ISharePointOnlineController is whatever the container supplies.
            _base = new esSharePointOnlineController(sharePointOnlineController);
        }

        /// <summary>
        /// Determines if users has access to the default site collection (root).
        /// </summary>
        /// <param name="itemId">The space id.</param>
        /// <returns>Boolean for root site collection permissions.</returns>
        public async Task<bool> CheckAccessToDefaultSiteAsync(int itemId)
        {
            // Task.Run moves the blocking controller call onto a thread-pool thread but does not
            // make the work itself asynchronous. A pool thread stays busy until the controller
            // returns. Any exception from the controller is rethrown when this task is awaited.
            // The same pattern holds for every method below.
            return await Task.Run(() => _base.CheckAccessToDefaultSite(itemId));
        }

        /// <summary>
        /// Gets paged info of all site collections for the specified organization service plan.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="dataQueryOptions">The data query options.</param>
        /// <returns>Paged list of SharePointOnline site collections.</returns>
        public async Task<SharePointOnlineSiteCollectionListPaged> GetSharePointOnlineSiteCollectionsPagedAsync(
            int packageId, int organizationId, DataQueryOptions dataQueryOptions)
        {
            return await Task.Run(() => _base.GetSharePointOnlineSiteCollectionsPaged(packageId, organizationId, dataQueryOptions));
        }

        /// <summary>
        /// Gets the SharePointOnline site collection by Id.
        /// </summary>
        /// <param name="itemId">The space id.</param>
        /// <param name="siteId">The site id.</param>
        /// <returns>Site collection object.</returns>
        public async Task<SharePointOnlineSiteCollection> GetSharePointOnlineSiteCollectionAsync(int itemId, int siteId)
        {
            return await Task.Run(() => _base.GetSharePointOnlineSiteCollection(itemId, siteId));
        }

        /// <summary>
        /// Returns the owner title of the site at siteUrl as reported by the controller. Unlike the
        /// other site methods, siteUrl is taken as a Uri here rather than a string.
        /// </summary>
        public async Task<string> GetSiteOwnerTitleAsync(int itemId, Uri siteUrl)
        {
            return await Task.Run(() => _base.GetSiteOwnerTitle(itemId, siteUrl));
        }

        /// <summary>
        /// Add SharePointOnline site collection.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteProps">The site collection properties.</param>
        /// <returns>Result number.</returns>
        public async Task<int> AddSharePointOnlineSiteCollectionAsync(int itemId, SharePointOnlineSiteCollection siteProps)
        {
            // siteProps is passed by reference to the background task. It should not be modified
            // by the caller until the returned task completes.
            return await Task.Run(() => _base.AddSharePointOnlineSiteCollection(itemId, siteProps));
        }

        /// <summary>
        /// Removes SharePointOnline site collection from SharePointOnline and delete it from database.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteProps">The site collection properties.</param>
        /// <returns>Result number.</returns>
        public async Task<int> RemoveSharePointOnlineSiteCollectionAsync(int itemId, SharePointOnlineSiteCollection siteProps)
        {
            return await Task.Run(() => _base.RemoveSharePointOnlineSiteCollection(itemId, siteProps));
        }

        /// <summary>
        /// Gets list of all directory administrators.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>Directory administrators</returns>
        public async Task<SpoUser[]> GetCompanyAdministratorsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetCompanyAdministrators(itemId));
        }

        /// <summary>
        /// Gets list of Sharepoint Online supported languages.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>List of languages Ids.</returns>
        public async Task<int[]> GetSharePointOnlineSupportedLanguagesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSharePointOnlineSupportedLanguages(itemId));
        }

        /// <summary>
        /// Gets a list of organization's existing site collections.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>List of SharePoint site collections.</returns>
        public async Task<SharePointOnlineSiteCollection[]> GetAllSharePointOnlineSiteCollectionsAsync(int itemId, bool withDetails)
        {
            return await Task.Run(() => _base.GetAllSharePointOnlineSiteCollections(itemId, withDetails));
        }

        /// <summary>
        /// Gets a list of organization's existing all document libraries for all site collections.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>List of SharePoint libraries.</returns>
        public async Task<SiteListOfSite[]> GetAllDocumentsLibrariesAsync(int itemId)
        {
            // ToArray copies the controller's result into a new array, so callers cannot change
            // the collection the controller returned. A null result from the controller throws
            // here, inside the awaited method, rather than reaching the caller as null.
            return (await Task.Run(() => _base.GetAllDocumentsLibraries(itemId))).ToArray();
        }

        /// <summary>
        /// Gets a list of document libraries for the specified site collection.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">The siteUrl.</param>
        /// <param name="siteTitle">The siteTitle.</param>
        /// <returns>List of SharePoint libraries.</returns>
        public async Task<SiteListOfSite[]> GetSiteDocumentsLibrariesAsync(int itemId, string siteUrl, string siteTitle)
        {
            return (await Task.Run(() => _base.GetSiteDocumentsLibraries(itemId, siteUrl, siteTitle))).ToArray();
        }

        /// <summary>
        /// Sets SharePointOnline storage settings.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="maxStorage">Maximum storage size.</param>
        /// <param name="warningStorage">Warning storage size.</param>
        /// <param name="applyToSiteCollections">Apply to all site collections.</param>
        /// <returns>Result number.</returns>
        public async Task<int> SetSharePpointOnlineStorageSettingsAsync(int itemId, int maxStorage, int warningStorage, bool applyToSiteCollections)
        {
            // maxStorage and warningStorage are forwarded as given, and nothing here checks their
            // range or their order relative to each other. applyToSiteCollections is also passed
            // straight to the controller.
            return await Task.Run(() => _base.SetSharePpointOnlineStorageSettings(itemId, maxStorage, warningStorage, applyToSiteCollections));
        }

        /// <summary>
        /// Gets used diskspace for overall and specific site collection(s).
        /// </summary>
        /// <param name="itemId">The space id.</param>
        /// <returns>Site collections with used diskspaces.</returns>
        public async Task<SharePointOnlineSiteDiskSpacesResultObject> GetSharePointOnlineSitesDiskSpaceAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSharePointOnlineSitesDiskSpace(itemId));
        }

        /// <summary>
        /// Updates org and site collections's quotas.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteCollectionId">The site collection id.</param>
        /// <param name="maxStorage">New quota value.</param>
        /// <param name="warningStorage">New warning quota value.</param>
        public async Task UpdateQuotasAsync(int itemId, int siteCollectionId, int maxStorage, int warningStorage)
        {
            // The task completes when the controller call returns. No value is returned, so
            // failure is reported only as an exception when the task is awaited.
            await Task.Run(() => _base.UpdateQuotas(itemId, siteCollectionId, maxStorage, warningStorage));
        }

        /// <summary>
        /// Gets available usage.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>Gets available usage.</returns>
        public async Task<double> GetAvailableUsageAsync(int itemId)
        {
            return await Task.Run(() => _base.GetAvailableUsage(itemId));
        }

        /// <summary>
        /// Gets tenant storage.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>Tenant storage quota.</returns>
        public async Task<double> GetTenantStorageQuotaAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantStorageQuota(itemId));
        }

        /// <summary>
        /// Gets a list of Site lists.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">Site collection url.</param>
        /// <returns>Site lists.</returns>
        public async Task<SiteList[]> GetSiteContextsAsync(int itemId, string siteUrl)
        {
            // The result is copied into a new array for the same reasons as in
            // GetAllDocumentsLibrariesAsync.
            return (await Task.Run(() => _base.GetSiteContexts(itemId, siteUrl))).ToArray();
        }

        /// <summary>
        /// Gets document library name.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">Site collection url.</param>
        /// <param name="id">The library id.</param>
        /// <returns>Document library name.</returns>
        public async Task<string> GetSiteListNameAsync(int itemId, string siteUrl, Guid id)
        {
            return await Task.Run(() => _base.GetSiteListName(itemId, siteUrl, id));
        }

        /// <summary>
        /// Gets a list of permissions for a specified site list.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">Site collection url.</param>
        /// <param name="listName">The list name.</param>
        /// <returns> List of permissions.</returns>
        public async Task<LibraryUserPermission[]> GetListUserPermissionsAsync(int itemId, string siteUrl, string listName)
        {
            return (await Task.Run(() => _base.GetListUserPermissions(itemId, siteUrl, listName))).ToArray();
        }

        /// <summary>
        /// Gets a list of permissions for a specified site list.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">Site collection url.</param>
        /// <param name="id">The list id.</param>
        /// <returns> List of permissions.</returns>
        public async Task<LibraryUserPermission[]> GetListUserPermissionsRecursiveAsync(int itemId, string siteUrl, Guid id)
        {
            // The list is looked up by its Guid id here, whereas GetListUserPermissionsAsync looks
            // it up by name.
            return (await Task.Run(() => _base.GetListUserPermissionsRecursive(itemId, siteUrl, id))).ToArray();
        }

        /// <summary>
        /// Gets accounts that can be displayed in the permissions control.
        /// </summary>
        /// <param name="orgItemId">The item id.</param>
        /// <returns>Exchange accounts.</returns>
        public async Task<ExchangeAccount[]> GetO365AccountsForPermissionsAsync(int orgItemId)
        {
            // orgItemId is forwarded unchanged to the controller, exactly as itemId is in the
            // other methods.
            return await Task.Run(() => _base.GetO365AccountsForPermissions(orgItemId));
        }

        /// <summary>
        /// Gets a list of users within a group, accounting for permission overrides.
        /// </summary>
        /// <param name="orgItemId">The item id.</param>
        /// <param name="siteUrl">Site collection url.</param>
        /// <param name="listId">Id of the library.</param>
        /// <param name="groupDisplayName">The display name of the group.</param>
        /// <param name="permissionLevels">Permission levels.</param>
        /// <returns>List of permissions.</returns>
        public async Task<LibraryUserPermission[]> GetGroupMembersWithOverridesAsync(int orgItemId, string siteUrl, Guid listId, string groupDisplayName, RoleDefinition[] permissionLevels)
        {
            // ToList runs inside the background task, not before it starts. A null
            // permissionLevels array therefore throws only when the returned task is awaited, and
            // it does not throw at the call. The list is a snapshot taken at that moment, so
            // changes the caller makes to the array before the task runs are included.
            return (await Task.Run(() => _base.GetGroupMembersWithOverrides(orgItemId, siteUrl, listId, groupDisplayName, permissionLevels.ToList()))).ToArray();
        }

        /// <summary>
        /// Gets the user permission for the specified library.
        /// </summary>
        /// <param name="itemId">Org item id.</param>
        /// <param name="userPrincipalName">Specified user name.</param>
        /// <param name="siteUrl">Site url.</param>
        /// <param name="listId">The list Id.</param>
        /// <returns>Library user permission.</returns>
        public async Task<LibraryUserPermission> GetListOneUserPermissionsAsync(int itemId, string userPrincipalName,
            string siteUrl, Guid listId)
        {
            return await Task.Run(() => _base.GetListOneUserPermissions(itemId, userPrincipalName, siteUrl, listId));
        }

        /// <summary>
        /// Adds user level permissions for the specified document library.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">Host site url.</param>
        /// <param name="userPrincipalName">The user name.</param>
        /// <param name="listId">The list Id.</param>
        /// <param name="roleDefinition">Permission set.</param>
        public async Task AddListUserPermissionLevelAsync(int itemId, string siteUrl, string userPrincipalName,
            Guid listId, RoleDefinition roleDefinition)
        {
            await Task.Run(() => _base.AddListUserPermissionLevel(itemId, siteUrl, userPrincipalName, listId, roleDefinition));
        }

        /// <summary>
        /// Removes user level permissions for the specified document library.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="siteUrl">Host site url.</param>
        /// <param name="userPrincipalName">The user name.</param>
        /// <param name="listId">The list Id.</param>
        /// <param name="roleDefinition">Permission set.</param>
        public async Task RemoveListUserPermissionLevelAsync(int itemId, string siteUrl, string userPrincipalName,
            Guid listId, RoleDefinition roleDefinition)
        {
            await Task.Run(() => _base.RemoveListUserPermissionLevel(itemId, siteUrl, userPrincipalName, listId, roleDefinition));
        }

        /// <summary>
        /// Gets OneDrive Shortcut Name.
        /// </summary>
        /// <param name="orgItemId">The item id.</param>
        /// <param name="siteUrl">Site Url.</param>
        /// <param name="listId">List Id.</param>
        public async Task<string> GetOneDriveShortcutNameAsync(int orgItemId, string siteUrl, Guid listId)
        {
            return await Task.Run(() => _base.GetOneDriveShortcutName(orgItemId, siteUrl, listId));
        }

        /// <summary>
        /// Sets the shortcut to library site.
        /// </summary>
        /// <param name="orgItemId">The item id.</param>
        /// <param name="siteUrl">Site Url.</param>
        /// <param name="listId">List Id.</param>
        /// <param name="listName">List name.</param>
        /// <param name="name">The shortcut name.</param>
        public async Task SetOneDriveShortcutAsync(int orgItemId, string siteUrl, Guid listId,
            string listName, string name)
        {
            await Task.Run(() => _base.SetOneDriveShortcut(orgItemId, siteUrl, listId, listName, name));
        }

        /// <summary>
        /// Gets list of OneDrive letter shortcuts.
        /// </summary>
        /// <param name="orgItemId">The item id <see cref="int"/>.</param>
        public async Task<ICollection<SharepointOnlineOneDriveShortcut>> GetOneDriveShoutcutsAsync(int orgItemId)
        {
            // Unlike the array-returning methods, this one returns the controller's collection as
            // it is, with no copy. Changes the caller makes to it act on that same object.
            return await Task.Run(() => _base.GetOneDriveShoutcuts(orgItemId));
        }

        /// <summary>
        /// Sets shortcut override for OneDrive letter for selected users. 
        /// </summary>
        /// <param name="orgItemId">The org item id <see cref="int"/>.</param>
        /// <param name="siteUrl">The site url <see cref="string"/>.</param>
        /// <param name="listId">The list Id <see cref="Guid"/>.</param>
        /// <param name="listName">The list name <see cref="string"/>.</param>
        /// <param name="parentShourtcutName">The parent shortcut name <see cref="string"/>.</param>
        /// <param name="userPrincipalNames">Selected user principal names <see cref="string"/>.</param>
        /// <param name="overriden">Is shortcut overriden <see cref="bool"/>.</param>
        /// <param name="shourtcutName">The shortcut name <see cref="string"/>.</param>
        public async Task SetOneDriveShoutcutsOverrideAsync(int orgItemId, string siteUrl, Guid listId, string listName,
            string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName)
        {
            // userPrincipalNames is handed to the background task by reference and is not copied.
            // Changes made to the array by the caller before the controller finishes are seen by
            // the controller.
            await Task.Run(() => _base.SetOneDriveShoutcutsOverride(orgItemId, siteUrl, listId,
                listName, parentShourtcutName, userPrincipalNames, overriden, shourtcutName));
        }

        /// <summary>
        /// Gets SharePoint OneDrive retention days number.
        /// </summary>
        /// <param name="itemId">The item id <see cref="int"/>.</param>
        public async Task<int> GetSharePointOneDriveRetentionDaysAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSharePointOneDriveRetentionDays(itemId));
        }

        /// <summary>
        /// Sets SharePoint OneDrive retention days number.
        /// </summary>
        /// <param name="itemId">The item id <see cref="int"/>.</param>
        /// <param name="retentionDays">Retention days number <see cref="int"/>.</param>
        public async Task SetSharePointOneDriveRetentionDaysAsync(int itemId, int retentionDays)
        {
            // retentionDays is forwarded without any range check in this method.
            await Task.Run(() => _base.SetSharePointOneDriveRetentionDays(itemId, retentionDays));
        }
    }
}
