using System.Collections.Generic;
using System;
using LibraryUserPermission = TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.EnterpriseServer.Code.SharePointOnline;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esSharePointOnline: passes each call on to the SharePoint Online service, with the arguments as given.
    /// </summary>
    public class esSharePointOnlineController
    {
        private readonly ISharePointOnlineController _sharePointOnlineController;

        public esSharePointOnlineController(ISharePointOnlineController sharePointOnlineController)
        {
            _sharePointOnlineController = sharePointOnlineController;
        }

        public bool CheckAccessToDefaultSite(int itemId)
        {
            return _sharePointOnlineController.CheckAccessToDefaultSite(itemId);
        }

        public SharePointOnlineSiteCollectionListPaged GetSharePointOnlineSiteCollectionsPaged(int packageId, int organizationId, DataQueryOptions dataQueryOptions)
        {
            return _sharePointOnlineController.GetSharePointOnlineSiteCollectionsPaged(packageId, organizationId, dataQueryOptions);
        }

        public SharePointOnlineSiteCollection GetSharePointOnlineSiteCollection(int itemId, int siteId)
        {
            return _sharePointOnlineController.GetSharePointOnlineSiteCollection(itemId, siteId);
        }

        public string GetSiteOwnerTitle(int itemId, Uri siteUrl)
        {
            return _sharePointOnlineController.GetSiteOwnerTitle(itemId, siteUrl);
        }

        public int AddSharePointOnlineSiteCollection(int itemId, SharePointOnlineSiteCollection siteProps)
        {
            return _sharePointOnlineController.AddSharePointOnlineSiteCollection(itemId, siteProps);
        }

        public int RemoveSharePointOnlineSiteCollection(int itemId, SharePointOnlineSiteCollection siteProps)
        {
            return _sharePointOnlineController.RemoveSharePointOnlineSiteCollection(itemId, siteProps);
        }

        public SpoUser[] GetCompanyAdministrators(int itemId)
        {
            return _sharePointOnlineController.GetCompanyAdministrators(itemId);
        }

        public int[] GetSharePointOnlineSupportedLanguages(int itemId)
        {
            return _sharePointOnlineController.GetSharePointOnlineSupportedLanguages(itemId);
        }

        public SharePointOnlineSiteCollection[] GetAllSharePointOnlineSiteCollections(int itemId, bool withDetails)
        {
            return _sharePointOnlineController.GetAllSharePointOnlineSiteCollections(itemId, withDetails);
        }

        public List<SiteListOfSite> GetAllDocumentsLibraries(int itemId)
        {
            return _sharePointOnlineController.GetAllDocumentsLibraries(itemId);
        }

        public List<SiteListOfSite> GetSiteDocumentsLibraries(int itemId, string siteUrl, string siteTitle)
        {
            return _sharePointOnlineController.GetSiteDocumentsLibraries(itemId, siteUrl, siteTitle);
        }

        public int SetSharePpointOnlineStorageSettings(int itemId, int maxStorage, int warningStorage, bool applyToSiteCollections)
        {
            return _sharePointOnlineController.SetSharePpointOnlineStorageSettings(itemId, maxStorage, warningStorage, applyToSiteCollections);
        }

        public SharePointOnlineSiteDiskSpacesResultObject GetSharePointOnlineSitesDiskSpace(int itemId)
        {
            return _sharePointOnlineController.GetSharePointOnlineSitesDiskSpace(itemId);
        }

        public void UpdateQuotas(int itemId, int siteCollectionId, int maxStorage, int warningStorage)
        {
            _sharePointOnlineController.UpdateQuotas(itemId, siteCollectionId, maxStorage, warningStorage);
        }

        public double GetAvailableUsage(int itemId)
        {
            return _sharePointOnlineController.GetAvailableUsage(itemId);
        }

        public double GetTenantStorageQuota(int itemId)
        {
            return _sharePointOnlineController.GetTenantStorageQuota(itemId);
        }

        public List<SiteList> GetSiteContexts(int itemId, string siteUrl)
        {
            return _sharePointOnlineController.GetSiteContexts(itemId, siteUrl);
        }

        public string GetSiteListName(int itemId, string siteUrl, Guid id)
        {
            return _sharePointOnlineController.GetSiteListName(itemId, siteUrl, id);
        }

        public List<LibraryUserPermission> GetListUserPermissions(int itemId, string siteUrl, string listName)
        {
            return _sharePointOnlineController.GetListUserPermissions(itemId, siteUrl, listName);
        }

        public List<LibraryUserPermission> GetListUserPermissionsRecursive(int itemId, string siteUrl, Guid id)
        {
            return _sharePointOnlineController.GetListUserPermissionsRecursive(itemId, siteUrl, id);
        }

        public ExchangeAccount[] GetO365AccountsForPermissions(int orgItemId)
        {
            return _sharePointOnlineController.GetO365AccountsForPermissions(orgItemId);
        }

        public List<LibraryUserPermission> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, Guid listId, string groupDisplayName, List<RoleDefinition> permissionLevels)
        {
            return _sharePointOnlineController.GetGroupMembersWithOverrides(orgItemId, siteUrl, listId, groupDisplayName, permissionLevels);
        }

        public LibraryUserPermission GetListOneUserPermissions(int itemId, string userPrincipalName, string siteUrl, Guid listId)
        {
            return _sharePointOnlineController.GetListOneUserPermissions(itemId, userPrincipalName, siteUrl, listId);
        }

        public void AddListUserPermissionLevel(int itemId, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            _sharePointOnlineController.AddListUserPermissionLevel(itemId, siteUrl, userPrincipalName, listId, roleDefinition);
        }

        public void RemoveListUserPermissionLevel(int itemId, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            _sharePointOnlineController.RemoveListUserPermissionLevel(itemId, siteUrl, userPrincipalName, listId, roleDefinition);
        }

        public string GetOneDriveShortcutName(int orgItemId, string siteUrl, Guid listId)
        {
            return _sharePointOnlineController.GetOneDriveShortcutName(orgItemId, siteUrl, listId);
        }

        public void SetOneDriveShortcut(int orgItemId, string siteUrl, Guid listId, string listName, string name)
        {
            _sharePointOnlineController.SetOneDriveShortcut(orgItemId, siteUrl, listId, listName, name);
        }

        public ICollection<SharepointOnlineOneDriveShortcut> GetOneDriveShoutcuts(int orgItemId)
        {
            return _sharePointOnlineController.GetOneDriveShoutcuts(orgItemId);
        }

        public void SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, Guid listId, string listName, string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName)
        {
            _sharePointOnlineController.SetOneDriveShoutcutsOverride(orgItemId, siteUrl, listId, listName, parentShourtcutName, userPrincipalNames, overriden, shourtcutName);
        }

        public int GetSharePointOneDriveRetentionDays(int itemId)
        {
            return _sharePointOnlineController.GetSharePointOneDriveRetentionDays(itemId);
        }

        public void SetSharePointOneDriveRetentionDays(int itemId, int retentionDays)
        {
            _sharePointOnlineController.SetSharePointOneDriveRetentionDays(itemId, retentionDays);
        }
    }
}
