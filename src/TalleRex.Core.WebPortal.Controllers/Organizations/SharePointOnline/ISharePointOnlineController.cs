namespace TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
    using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

    /// <summary>
    /// Actions of the WebPortal server's SharePointOnlineController, called by the client through its proxy.
    /// </summary>
    public interface ISharePointOnlineController
    {
        Task CreateSiteCollection(int orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi item);

        Task DeleteSiteCollection(int orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi item);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi> GetSiteCollection(int orgItemId, int id);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]> GetSiteCollections(int orgItemId, int packageId);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]> GetAllSiteCollections(int orgItemId);

        Task<string> GetSiteOwnerTitle(int itemId, System.Uri siteUrl);

        Task UpdateQuotas(int orgItemId, int id, int maxStorage, int warningStorage);

        Task<TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi> GetSiteCollectionQuotaValue(int orgItemid);

        Task<TalleRex.Core.WebPortal.Dto.Common.IntKeyValueUi[]> GetSupportedLanguages(int orgItemId);

        Task<TalleRex.Core.WebPortal.Dto.Common.DropDownItem[]> GetOwnersDataSource(int orgItemId);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi> GetDefaultCollection(int packageId, int orgItemId);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteConent[]> GetSiteContexts(int orgItemId, string url);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]> GetListUserPermissionsById(int orgItemId, string siteUrl, System.Guid id);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, System.Guid listId, string groupDisplayName, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissionLevels);

        Task<string> GetSiteListName(int orgItemid, string siteUrl, System.Guid id);

        Task<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]> GetUsersForPermissions(int orgItemId);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[]> GetUserSelectablePermissions(int orgItemId, string upn, string url, System.Guid listId);

        Task AddUserPermmissions(int orgItemId, string upn, string url, System.Guid listId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissions);

        Task RemoveUserPermmissions(int orgItemId, string upn, string url, System.Guid listId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissions);

        Task<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]> GetSharePointOnlineSitesDiskSpace(int orgItemId);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineStats> GetSharePointOnlineStats(int orgItemId);

        Task<string> GetOneDriveShortcutName(int orgItemId, string siteUrl, System.Guid listId);

        Task SetOneDriveShortcut(int orgItemId, string siteUrl, System.Guid listId, string listName, string name);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharepointOnlineOneDriveShortcutUi[]> GetOneDriveShortcuts(int orgItemId);

        Task<SiteListOfSiteUi[]> GetAllDocumentsLibraries(int orgItemId);

        Task<SiteListOfSiteUi[]> GetSiteDocumentsLibraries(int orgItemId, string siteUrl, string siteTitle);

        Task SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, System.Guid listId, string listName, string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName);

        Task<ReportScheduleModel> GetPermissionsReportSchedule(int orgItemId, int packageId);

        Task SavePermissionsReportSchedule(int orgItemId, int packageId, ReportScheduleModel model);

        Task SendPermissionsReport(int orgItemId, int packageId, ReportScheduleModel model);
    }
}
