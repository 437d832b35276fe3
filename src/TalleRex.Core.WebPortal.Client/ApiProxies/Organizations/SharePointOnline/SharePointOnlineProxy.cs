/*
 * Stands in for the SharePoint Online controller on the client side. Each interface member posts
 * its arguments to a server route and, where a result type is declared, returns the reply as that
 * type. Every operation comes as a pair of overloads: one takes only the business arguments, and
 * the other adds an optional cancellation token and timeout; both post the same payload to the
 * same route. Each route is a fixed path followed by the method's own name. Arguments travel
 * either as a single bare integer or as an anonymous object whose members take the parameter
 * names, and no fields are declared here.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.SharePointOnline
{
    /// <summary>
    /// Implementing ISharePointOnlineController lets code typed against that interface be handed
    /// this proxy. The same interface is ProxyBase's generic argument. When a caller passes only
    /// the required arguments, C# overload resolution prefers the overload that needs no default
    /// values, so such calls bind to the shorter member of each pair, never the token-and-timeout
    /// one.
    /// </summary>
    public class SharePointOnlineProxy : ProxyBase<ISharePointOnlineController>, ISharePointOnlineController
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor and nothing is kept here, so the
        /// body stays empty.
        /// </summary>
        public SharePointOnlineProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {

        }

        /// <summary>
        /// Builds the payload as an anonymous object. C# names its members after the variables, so
        /// it carries orgItemId and item; renaming either parameter renames the member that is
        /// posted. The returned Task finishes only when the awaited Post does.
        /// </summary>
        public async Task CreateSiteCollection(int orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi item)
            => await this.Post("Organizations/SharePointOnline/SharePointOnline/CreateSiteCollection", new { orgItemId, item });

        /// <summary>
        /// Posts the same route and payload as the shorter overload. Token and timeout go by name,
        /// so their position in Post's parameter list does not matter, and they are passed through
        /// unchanged, including when they are null.
        /// </summary>
        public async Task CreateSiteCollection(int orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi item, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post("Organizations/SharePointOnline/SharePointOnline/CreateSiteCollection", new { orgItemId, item }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Sends the whole site object rather than an id, so the payload has the same shape as
        /// CreateSiteCollection's; only the route tells the two apart.
        /// </summary>
        public async Task DeleteSiteCollection(int orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi item)
            => await this.Post("Organizations/SharePointOnline/SharePointOnline/DeleteSiteCollection", new { orgItemId, item });

        public async Task DeleteSiteCollection(int orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi item, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post("Organizations/SharePointOnline/SharePointOnline/DeleteSiteCollection", new { orgItemId, item }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Fetches one site collection. It posts { orgItemId, id } and expects a single
        /// SharePointOnlineSiteUi back, which is returned as the Post helper hands it over.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi> GetSiteCollection(int orgItemId, int id)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi>("Organizations/SharePointOnline/SharePointOnline/GetSiteCollection", new { orgItemId, id });

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi> GetSiteCollection(int orgItemId, int id, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi>("Organizations/SharePointOnline/SharePointOnline/GetSiteCollection", new { orgItemId, id }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Narrows the lookup with packageId as well as orgItemId, whereas GetAllSiteCollections
        /// takes only the organization item.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]> GetSiteCollections(int orgItemId, int packageId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSiteCollections", new { orgItemId, packageId });

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]> GetSiteCollections(int orgItemId, int packageId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSiteCollections", new { orgItemId, packageId }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Posts orgItemId as the whole body, not wrapped in an object, so the request carries a
        /// bare integer with no member name. The methods below that take only an id follow this
        /// same shape.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]> GetAllSiteCollections(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetAllSiteCollections", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]> GetAllSiteCollections(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetAllSiteCollections", orgItemId, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// The payload member here is itemId, not orgItemId, and the site address is a System.Uri,
        /// not a string. Both details flow unchanged into what is posted.
        /// </summary>
        public async Task<string> GetSiteOwnerTitle(int itemId, System.Uri siteUrl)
            => await this.Post<string>("Organizations/SharePointOnline/SharePointOnline/GetSiteOwnerTitle", new { itemId, siteUrl });

        public async Task<string> GetSiteOwnerTitle(int itemId, System.Uri siteUrl, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<string>("Organizations/SharePointOnline/SharePointOnline/GetSiteOwnerTitle", new { itemId, siteUrl }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Posts all four integers without checking them. For example, UpdateQuotas(5, 12, 1000,
        /// 800) sends { orgItemId = 5, id = 12, maxStorage = 1000, warningStorage = 800 }, and a
        /// warning value above the maximum would be posted just as readily.
        /// </summary>
        public async Task UpdateQuotas(int orgItemId, int id, int maxStorage, int warningStorage)
            => await Post("Organizations/SharePointOnline/SharePointOnline/UpdateQuotas", new { orgItemId, id, maxStorage, warningStorage });

        /// <summary>
        /// Same quota payload as above, with token and timeout forwarded by name.
        /// </summary>
        public async Task UpdateQuotas(int orgItemId, int id, int maxStorage, int warningStorage, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/UpdateQuotas", new { orgItemId, id, maxStorage, warningStorage }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// The parameter is spelled orgItemid, but it goes out as a bare integer, so its spelling
        /// never reaches the request.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi> GetSiteCollectionQuotaValue(int orgItemid)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi>("Organizations/SharePointOnline/SharePointOnline/GetSiteCollectionQuotaValue", orgItemid);

        public async Task<TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi> GetSiteCollectionQuotaValue(int orgItemid, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Packages.QuotaValueInfoUi>("Organizations/SharePointOnline/SharePointOnline/GetSiteCollectionQuotaValue", orgItemid, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Another single-integer request; the reply is an array of integer-keyed pairs.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Common.IntKeyValueUi[]> GetSupportedLanguages(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.IntKeyValueUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSupportedLanguages", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Common.IntKeyValueUi[]> GetSupportedLanguages(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.IntKeyValueUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSupportedLanguages", orgItemId, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Posts the bare organization id and returns drop-down entries as the Post helper hands
        /// them over, with no filtering or sorting here.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Common.DropDownItem[]> GetOwnersDataSource(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.DropDownItem[]>("Organizations/SharePointOnline/SharePointOnline/GetOwnersDataSource", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Common.DropDownItem[]> GetOwnersDataSource(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.DropDownItem[]>("Organizations/SharePointOnline/SharePointOnline/GetOwnersDataSource", orgItemId, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Parameter order is packageId first and orgItemId second, which is the reverse of
        /// GetSiteCollections. The anonymous object keeps this order, but its members are named, so
        /// a caller that swaps the two ints positionally sends wrong values under the right names.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi> GetDefaultCollection(int packageId, int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi>("Organizations/SharePointOnline/SharePointOnline/GetDefaultCollection", new { packageId, orgItemId });

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi> GetDefaultCollection(int packageId, int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteUi>("Organizations/SharePointOnline/SharePointOnline/GetDefaultCollection", new { packageId, orgItemId }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// The site address is a plain string here, unlike GetSiteOwnerTitle. The reply type is
        /// used as it is spelled.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteConent[]> GetSiteContexts(int orgItemId, string url)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteConent[]>("Organizations/SharePointOnline/SharePointOnline/GetSiteContexts", new { orgItemId, url });

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteConent[]> GetSiteContexts(int orgItemId, string url, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineSiteConent[]>("Organizations/SharePointOnline/SharePointOnline/GetSiteContexts", new { orgItemId, url }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Sends the site URL together with a Guid named id. The route and member names must stay
        /// in step with the names used here.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]> GetListUserPermissionsById(int orgItemId, string siteUrl, System.Guid id)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]>("Organizations/SharePointOnline/SharePointOnline/GetListUserPermissionsById", new { orgItemId, siteUrl, id });

        /// <summary>
        /// Token-and-timeout variant; same { orgItemId, siteUrl, id } payload.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]> GetListUserPermissionsById(int orgItemId, string siteUrl, System.Guid id, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]>("Organizations/SharePointOnline/SharePointOnline/GetListUserPermissionsById", new { orgItemId, siteUrl, id }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Posts the caller's permissionLevels array inside the payload as it stands. An empty or
        /// null array is not replaced here, and the group is identified by its display name, not by
        /// an id.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, System.Guid listId, string groupDisplayName, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissionLevels)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]>("Organizations/SharePointOnline/SharePointOnline/GetGroupMembersWithOverrides", new { orgItemId, siteUrl, listId, groupDisplayName, permissionLevels });

        /// <summary>
        /// Same five-member payload as the shorter overload, plus the forwarded token and timeout.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]> GetGroupMembersWithOverrides(int orgItemId, string siteUrl, System.Guid listId, string groupDisplayName, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissionLevels, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]>("Organizations/SharePointOnline/SharePointOnline/GetGroupMembersWithOverrides", new { orgItemId, siteUrl, listId, groupDisplayName, permissionLevels }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// This payload member is named orgItemid with a lower-case i, while most other methods
        /// send orgItemId; whatever reads the body by member name sees that exact spelling.
        /// </summary>
        public async Task<string> GetSiteListName(int orgItemid, string siteUrl, System.Guid id)
            => await this.Post<string>("Organizations/SharePointOnline/SharePointOnline/GetSiteListName", new { orgItemid, siteUrl, id });

        public async Task<string> GetSiteListName(int orgItemid, string siteUrl, System.Guid id, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<string>("Organizations/SharePointOnline/SharePointOnline/GetSiteListName", new { orgItemid, siteUrl, id }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Bare-integer request that returns string-keyed pairs of users.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]> GetUsersForPermissions(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]>("Organizations/SharePointOnline/SharePointOnline/GetUsersForPermissions", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]> GetUsersForPermissions(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]>("Organizations/SharePointOnline/SharePointOnline/GetUsersForPermissions", orgItemId, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// The key (orgItemId, upn, url, listId) is the same four values that AddUserPermmissions
        /// and RemoveUserPermmissions send. The array this returns can therefore be fed straight
        /// into either of them.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[]> GetUserSelectablePermissions(int orgItemId, string upn, string url, System.Guid listId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[]>("Organizations/SharePointOnline/SharePointOnline/GetUserSelectablePermissions", new { orgItemId, upn, url, listId });

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[]> GetUserSelectablePermissions(int orgItemId, string upn, string url, System.Guid listId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[]>("Organizations/SharePointOnline/SharePointOnline/GetUserSelectablePermissions", new { orgItemId, upn, url, listId }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Sends the five values with the route name spelled exactly as shown; the route must match
        /// that spelling.
        /// </summary>
        public async Task AddUserPermmissions(int orgItemId, string upn, string url, System.Guid listId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissions)
            => await Post("Organizations/SharePointOnline/SharePointOnline/AddUserPermmissions", new { orgItemId, upn, url, listId, permissions });

        public async Task AddUserPermmissions(int orgItemId, string upn, string url, System.Guid listId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissions, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/AddUserPermmissions", new { orgItemId, upn, url, listId, permissions }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Builds a payload identical in shape to AddUserPermmissions; only the route differs.
        /// Swapping the two route strings would silently turn a grant into a removal and back.
        /// </summary>
        public async Task RemoveUserPermmissions(int orgItemId, string upn, string url, System.Guid listId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissions)
            => await Post("Organizations/SharePointOnline/SharePointOnline/RemoveUserPermmissions", new { orgItemId, upn, url, listId, permissions });

        /// <summary>
        /// Forwards token and timeout for the removal; the payload is unchanged.
        /// </summary>
        public async Task RemoveUserPermmissions(int orgItemId, string upn, string url, System.Guid listId, TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[] permissions, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/RemoveUserPermmissions", new { orgItemId, upn, url, listId, permissions }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Returns string-keyed pairs; this method gives no meaning or unit for the values.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]> GetSharePointOnlineSitesDiskSpace(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSharePointOnlineSitesDiskSpace", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]> GetSharePointOnlineSitesDiskSpace(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.KeyValueUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSharePointOnlineSitesDiskSpace", orgItemId, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Returns one statistics object for the organization item instead of an array.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineStats> GetSharePointOnlineStats(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineStats>("Organizations/SharePointOnline/SharePointOnline/GetSharePointOnlineStats", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineStats> GetSharePointOnlineStats(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharePointOnlineStats>("Organizations/SharePointOnline/SharePointOnline/GetSharePointOnlineStats", orgItemId, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Looks up one shortcut name for the list identified by siteUrl and listId. The result is
        /// returned as a string with no check for null or empty here.
        /// </summary>
        public async Task<string> GetOneDriveShortcutName(int orgItemId, string siteUrl, System.Guid listId)
            => await this.Post<string>("Organizations/SharePointOnline/SharePointOnline/GetOneDriveShortcutName", new { orgItemId, siteUrl, listId });

        public async Task<string> GetOneDriveShortcutName(int orgItemId, string siteUrl, System.Guid listId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<string>("Organizations/SharePointOnline/SharePointOnline/GetOneDriveShortcutName", new { orgItemId, siteUrl, listId }, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Sends both listName and name alongside the list's Guid. Neither is checked here, so an
        /// empty name is posted as given.
        /// </summary>
        public async Task SetOneDriveShortcut(int orgItemId, string siteUrl, System.Guid listId, string listName, string name)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SetOneDriveShortcut", new { orgItemId, siteUrl, listId, listName, name });

        public async Task SetOneDriveShortcut(int orgItemId, string siteUrl, System.Guid listId, string listName, string name, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SetOneDriveShortcut", new { orgItemId, siteUrl, listId, listName, name }, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Bare-integer request that returns every OneDrive shortcut for the organization item as
        /// an array.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharepointOnlineOneDriveShortcutUi[]> GetOneDriveShortcuts(int orgItemId)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharepointOnlineOneDriveShortcutUi[]>("Organizations/SharePointOnline/SharePointOnline/GetOneDriveShortcuts", orgItemId);

        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharepointOnlineOneDriveShortcutUi[]> GetOneDriveShortcuts(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.SharepointOnlineOneDriveShortcutUi[]>("Organizations/SharePointOnline/SharePointOnline/GetOneDriveShortcuts", orgItemId, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Fetches libraries across the organization with only the bare id.
        /// GetSiteDocumentsLibraries below narrows the same result type to one site.
        /// </summary>
        public async Task<SiteListOfSiteUi[]> GetAllDocumentsLibraries(int orgItemId)
            => await this.Post<SiteListOfSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetAllDocumentsLibraries", orgItemId);

        public async Task<SiteListOfSiteUi[]> GetAllDocumentsLibraries(int orgItemId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<SiteListOfSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetAllDocumentsLibraries", orgItemId, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Posts both the site URL and its title, and the reply uses the same element type as
        /// GetAllDocumentsLibraries.
        /// </summary>
        public async Task<SiteListOfSiteUi[]> GetSiteDocumentsLibraries(int orgItemId, string siteUrl, string siteTitle)
            => await this.Post<SiteListOfSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSiteDocumentsLibraries", new { orgItemId, siteUrl, siteTitle });

        public async Task<SiteListOfSiteUi[]> GetSiteDocumentsLibraries(int orgItemId, string siteUrl, string siteTitle, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<SiteListOfSiteUi[]>("Organizations/SharePointOnline/SharePointOnline/GetSiteDocumentsLibraries", new { orgItemId, siteUrl, siteTitle }, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Carries eight members, including the array of user principal names and the overriden
        /// flag. Member names are taken as spelled from the parameters, so parentShourtcutName and
        /// shourtcutName must keep those exact spellings.
        /// </summary>
        public async Task SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, System.Guid listId, string listName, string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SetOneDriveShoutcutsOverride", new { orgItemId, siteUrl, listId, listName, parentShourtcutName, userPrincipalNames, overriden, shourtcutName });

        /// <summary>
        /// Same eight-member payload as the shorter overload, with token and timeout added by name.
        /// </summary>
        public async Task SetOneDriveShoutcutsOverride(int orgItemId, string siteUrl, System.Guid listId, string listName, string parentShourtcutName, string[] userPrincipalNames, bool overriden, string shourtcutName, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SetOneDriveShoutcutsOverride", new { orgItemId, siteUrl, listId, listName, parentShourtcutName, userPrincipalNames, overriden, shourtcutName }, cancellationToken: cancellationToken, timeout: timeout);

        /// <summary>
        /// Reads the permissions report schedule for one organization item and package and returns
        /// it as a ReportScheduleModel.
        /// </summary>
        public async Task<ReportScheduleModel> GetPermissionsReportSchedule(int orgItemId, int packageId)
            => await this.Post<ReportScheduleModel>("Organizations/SharePointOnline/SharePointOnline/GetPermissionsReportSchedule", new { orgItemId, packageId });

        public async Task<ReportScheduleModel> GetPermissionsReportSchedule(int orgItemId, int packageId, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await this.Post<ReportScheduleModel>("Organizations/SharePointOnline/SharePointOnline/GetPermissionsReportSchedule", new { orgItemId, packageId }, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Posts the model nested under a member called model, next to the two ids, instead of
        /// sending it as the whole body.
        /// </summary>
        public async Task SavePermissionsReportSchedule(int orgItemId, int packageId, ReportScheduleModel model)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SavePermissionsReportSchedule", new { orgItemId, packageId, model });

        public async Task SavePermissionsReportSchedule(int orgItemId, int packageId, ReportScheduleModel model, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SavePermissionsReportSchedule", new { orgItemId, packageId, model }, cancellationToken: cancellationToken, timeout: timeout);


        /// <summary>
        /// Sends the same { orgItemId, packageId, model } shape as SavePermissionsReportSchedule,
        /// so only the route separates saving a schedule from sending a report.
        /// </summary>
        public async Task SendPermissionsReport(int orgItemId, int packageId, ReportScheduleModel model)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SendPermissionsReport", new { orgItemId, packageId, model });

        /// <summary>
        /// Token-and-timeout variant of the send call; the route and payload match the shorter
        /// overload.
        /// </summary>
        public async Task SendPermissionsReport(int orgItemId, int packageId, ReportScheduleModel model, System.Threading.CancellationToken? cancellationToken = null, System.TimeSpan? timeout = null)
            => await Post("Organizations/SharePointOnline/SharePointOnline/SendPermissionsReport", new { orgItemId, packageId, model }, cancellationToken: cancellationToken, timeout: timeout);


    }
}
