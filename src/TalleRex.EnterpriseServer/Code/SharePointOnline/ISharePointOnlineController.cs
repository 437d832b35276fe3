using System;
using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.SharePointOnlineServices;
using LibraryUserPermission = TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission;

namespace TalleRex.EnterpriseServer.Code.SharePointOnline;

/// <summary>
/// SharePoint Online site collections, libraries and permissions of organizations. Its members come with the callers that use them.
/// </summary>
public interface ISharePointOnlineController
{
    bool CheckAccessToDefaultSite(int itemId);
    SharePointOnlineSiteCollectionListPaged GetSharePointOnlineSiteCollectionsPaged(int packageId, int organizationId, DataQueryOptions dataQueryOptions);
    SharePointOnlineSiteCollection GetSharePointOnlineSiteCollection(int itemId, int siteId);
    string GetSiteOwnerTitle(int itemId, Uri siteUrl);
    int AddSharePointOnlineSiteCollection(int itemId, SharePointOnlineSiteCollection siteProps);
    int RemoveSharePointOnlineSiteCollection(int itemId, SharePointOnlineSiteCollection siteProps);
    SpoUser[] GetCompanyAdministrators(int itemId);
    int[] GetSharePointOnlineSupportedLanguages(int itemId);
    SharePointOnlineSiteCollection[] GetAllSharePointOnlineSiteCollections(int itemId, bool withDetails);
    List<SiteListOfSite> GetAllDocumentsLibraries(int itemId);
    List<SiteListOfSite> GetSiteDocumentsLibraries(int itemId, string siteUrl, string siteTitle);
    int SetSharePpointOnlineStorageSettings(int itemId, int maxStorage, int warningStorage, bool applyToSiteCollections);
    SharePointOnlineSiteDiskSpacesResultObject GetSharePointOnlineSitesDiskSpace(int itemId);
    void UpdateQuotas(int itemId, int siteCollectionId, int maxStorage, int warningStorage);
    double GetAvailableUsage(int itemId);
    double GetTenantStorageQuota(int itemId);
    List<SiteList> GetSiteContexts(int itemId, string siteUrl);
    string GetSiteListName(int itemId, string siteUrl, Guid id);
    List<LibraryUserPermission> GetListUserPermissions(int itemId, string siteUrl, string listName);
    List<LibraryUserPermission> GetListUserPermissionsRecursive(int itemId, string siteUrl, Guid id);
    ExchangeAccount[] GetO365AccountsForPermissions(int orgItemId);
    List<LibraryUserPermission> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, Guid listId, string groupDisplayName, List<RoleDefinition> permissionLevels);
    LibraryUserPermission GetListOneUserPermissions(int itemId, string userPrincipalName, string siteUrl, Guid listId);
    void AddListUserPermissionLevel(int itemId, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition);
    void RemoveListUserPermissionLevel(int itemId, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition);
    string GetOneDriveShortcutName(int orgItemId, string siteUrl, Guid listId);
    void SetOneDriveShortcut(int orgItemId, string siteUrl, Guid listId, string listName, string name);
    ICollection<SharepointOnlineOneDriveShortcut> GetOneDriveShoutcuts(int orgItemId);
    List<(string Shortcut, string UserPrincipalName, string Outcome)> RepairOneDriveShortcuts(int orgItemId, bool findErrorsOnly);
    void SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, Guid listId, string listName, string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName);
    int GetSharePointOneDriveRetentionDays(int itemId);
    void SetSharePointOneDriveRetentionDays(int itemId, int retentionDays);
}
