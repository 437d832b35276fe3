/*
 * Serves the authenticated account home page: role checks, user counts, hosting spaces, status
 * changes, user edit details, dashboard widget settings, invitations and moving a user to another
 * owner. Each action first resolves the signed-in or effective user through AuthorizedUser, then
 * calls the backend through Proxies and maps the result for the UI. Widget settings go through
 * UserSettingsService under one of two keys. A user's own settings use the user's own id. Settings
 * kept while viewing another user use a per-viewed-user key stored under the signed-in user's id.
 * After a user edits their own details, the session copy of that user is overwritten with the
 * edited data.
 */
using TalleRex.Core.WebPortal.Controllers.Account; 
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;
using Newtonsoft.Json;
using ExchangeAccount = TalleRex.Providers.Base.HostedSolution.ExchangeAccount;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
    /// <summary>
    /// With [action] in the route, each public method is reached as POST
    /// api/Account/Home/{MethodName}, and every action requires an authenticated caller.
    /// </summary>
    [ApiController]
    [Route("api/Account/[controller]/[action]")]
    [Authorize]
    public class HomeController : ControllerBaseExt, IHomeController
    {
        private readonly PeerRoleService _peerRoleService;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly UserSettingsService _userSettingsService;
    
        /// <summary>
        /// Null when there is no current HttpContext, which is why the one write below uses the
        /// null-conditional call.
        /// </summary>
        private ISession Session => _httpContextAccessor.HttpContext?.Session;

        public HomeController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
            PeerRoleService peerRoleService, IHttpContextAccessor httpContextAccessor,
            UserSettingsService userSettingsService) : base(proxies, authorizedUser)
        {
            _peerRoleService = peerRoleService;
            _httpContextAccessor = httpContextAccessor;
            _userSettingsService = userSettingsService;
        }

        [HttpPost]
        public async Task<bool> ShowUserIcons(int? userId)
        {
            UserInfo user = await AuthorizedUser.GetUser();

            // Without a userId, the check applies to the signed-in user as returned by GetUser.
            if (userId.HasValue)
            {
                // Because ?? binds tighter than ?:, the throw applies only to the proxy lookup.
                // When the id matches the effective user, the effective user is used and no null
                // check is made.
                user = userId == UserInfoHelper.EffectiveUserId(user)
                    ? await AuthorizedUser.GetEffectiveUser()
                    : await Proxies.Users.GetUserByIdAsync(userId.Value)
                    ?? throw new UnauthorizedAccessException();
            }

            // True for every role except Admin and FinanceAdmin.
            return user.Role != UserRole.Admin && user.Role != UserRole.FinanceAdmin;
        }

        [HttpPost]
        public async Task<UsersSummary> GetUsersSummary(int? userId)
        {
            // Fallback chain: the given id, else the effective user's id, else
            // UnauthorizedAccessException when there is no effective user.
            userId = userId ?? (await AuthorizedUser.GetEffectiveUserOrNull())?.UserId ?? throw new UnauthorizedAccessException();

            System.Data.DataSet ds = await Proxies.Users.GetUsersSummaryAsync(userId.Value);

            // Expects three tables: table 0 has one row with the total count, table 1 has a count
            // per StatusID, and table 2 has a count per RoleID. For example, a table 1 row
            // {StatusID=2, UsersNumber=5} becomes ByStatus[(UserStatusUi)2] = 5. A repeated
            // StatusID or RoleID makes ToDictionary throw.
            return new UsersSummary
            {
                All = (int)ds.Tables[0].Rows[0]["UsersNumber"],
                ByStatus = ds.Tables[1].Rows.Cast<System.Data.DataRow>()
                    .ToDictionary(row => (UserStatusUi)(int)row["StatusID"], row => (int)row["UsersNumber"]),
                ByRole = ds.Tables[2].Rows.Cast<System.Data.DataRow>()
                    .ToDictionary(row => (UserRoleUi)(int)row["RoleID"], row => (int)row["UsersNumber"])
            };
        }

        [HttpPost]
        public async Task<System.Data.DataTable> GetHostingSpaces(int? userId)
        {
            userId = userId ?? (await AuthorizedUser.GetEffectiveUserOrNull())?.UserId ?? throw new UnauthorizedAccessException();
            // Only the first table of the returned set is passed to the client.
            System.Data.DataSet packages = await Proxies.Packages.GetRawMyPackagesAsync(userId.Value);
            return packages.Tables[0];
        }

        [HttpPost]
        public async Task ChangeUserStatus(int userId, UserStatusUi status)
        {
            UserInfo user = await AuthorizedUser.GetUser();
            // Only Admin or FinanceAdmin may change a status, and never for the caller's own
            // effective account.
            if ((user.Role != UserRole.Admin && user.Role != UserRole.FinanceAdmin) || userId == UserInfoHelper.EffectiveUserId(user)) throw new UnauthorizedAccessException();

            // The peer-role permission must also include the Edit flag. HasFlag accepts values
            // that combine Edit with other flags.
            var permission = await _peerRoleService.GetPermAccess(user, Perms.Users.ChangeUserStatus);
            if (!permission.HasFlag(RoleAccessTypeUi.Edit)) throw new ForbiddenAccessException(Perms.Users.ChangeUserStatus);

            // Cancelled is refused here whatever the caller's permissions.
            if (status == UserStatusUi.Cancelled)
                throw new InvalidOperationException("Cancelling a customer from the portal is no longer supported. Use Suspend to stop the customer's services; the Cancelled status is set by the billing lifecycle only.");

            // Activation is blocked while the owner is not Active. If the target is missing,
            // OwnerId is not positive, or the owner lookup returns null, the check is skipped and
            // the status change still runs.
            if (status == UserStatusUi.Active)
            {
                var target = await Proxies.Users.GetUserByIdAsync(userId);
                if (target?.OwnerId > 0)
                {
                    var owner = await Proxies.Users.GetUserByIdAsync(target.OwnerId);
                    if (owner is not null && owner.Status != UserStatus.Active)
                        throw new InvalidOperationException(
                            $"Cannot activate account because its owner '{owner.Username}' is {owner.Status}. Activate the owner account first.");
                }
            }

            // The UI status is mapped to the service enum, and the change is started as a backend
            // task.
            await Proxies.Users.RunChangeUserStatusTaskAsync(userId, WebMapper.ToUserStatus(status));
        }

        [HttpPost]
        public async Task<UserPeerEditDetailsModel> GetUserEditDetails(int userId)
        {
            // The shadow group ids are put on the user before mapping, so the returned model
            // carries them.
            UserInfo user = await Proxies.Users.GetUserPeerByIdAsync(userId);
            UserPAMShadowGroup[] groupList = await Proxies.Users.GetUserPAMShadowGroupAsync(userId);
            user.PAMIdentityGroups = groupList.Select(res => res.ServicePAMShadowGroupId).ToList();

            UserPeerEditDetailsModel model = user.ToUserPeerEditDetailsModel();

            // The linked organisation account is looked up only when the user's Id is 1. For any
            // other user, ExchangeAccount stays as the mapper left it.
            if (user.Id == 1)
            {
                var exchangeAccount = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(user.Id);
                if (exchangeAccount is not null)
                {
                    model.ExchangeAccount = new ExchangeAccountUi
                    {
                        AccountId = exchangeAccount.AccountId,
                        UserPrincipalName = exchangeAccount.UserPrincipalName,
                        OrgItemId = exchangeAccount.ItemId
                    };
                }
            }

            return model;
        }

        [HttpPost]
        public async Task<UserPeerEditDetailsModel> GetEffectiveUserEditDetails()
        {
            // Unlike GetUserEditDetails, no shadow-group or linked-account lookup is done here;
            // the model comes straight from the effective user.
            UserInfo user = await AuthorizedUser.GetEffectiveUser();            
            return user.ToUserPeerEditDetailsModel();
        }
        
        [HttpPost]
        public async Task<WidgetSettingsUi> GetUserWidgetSettings(int userId)
        {
            try
            {
                UserInfo user = await AuthorizedUser.GetUser();
                if (user == null) throw new UnauthorizedAccessException();

                // Viewing another user's dashboard needs HasAccessToUserAsync. The settings are
                // then read from the signed-in user's own record under a key that names the viewed
                // user. For example, user 7 viewing user 42 reads WIDGET_VIEW_SETTINGS_42 stored
                // for user 7.
                if (user.UserId != userId)
                {
                    // Verify that the current user has permission to access this user
                    bool hasAccess = await Proxies.Users.HasAccessToUserAsync(userId);
                    if (!hasAccess) throw new ForbiddenAccessException($"User {user.UserId} does not have access to view settings for user {userId}");

                    // Use [WIDGET_VIEW_SETTINGS_{userId}] as the property name for the viewed user's settings
                    string propertyName = $"WIDGET_VIEW_SETTINGS_{userId}";

                    try
                    {
                        // An ApiException here, as when no view settings are stored yet, falls
                        // back to defaults. This fallback exists only in the viewing branch; the
                        // own-settings read below has none.
                        return await _userSettingsService.GetUserSettings<WidgetSettingsUi>(user.UserId, propertyName); //use session user userId
                    }
                    catch (ApiException)
                    {
                        // If viewed user has no settings, generate defaults with all widgets enabled
                        return GenerateDefaultWidgetSettings();
                    }
                }

                // Own settings are read under WIDGET_SETTINGS for the given id, which equals the
                // signed-in user's id here.
                return await _userSettingsService.GetUserSettings<WidgetSettingsUi>(userId,UserSettings.WIDGET_SETTINGS);
            }
            catch (Exception ex) when (ex is not UnauthorizedAccessException && ex is not ForbiddenAccessException)
            {
                // The filter above lets authorisation and access exceptions pass through unchanged
                // so callers can tell them apart. Any other failure, including an ApiException
                // from the own-settings read, is wrapped.
                throw new InvalidOperationException("Failed to get widget settings", ex);
            }
        }

        /// <summary>
        /// Every display flag is true, both grid templates are empty, and each per-widget section
        /// gets a new settings object with its own defaults.
        /// </summary>
        private static WidgetSettingsUi GenerateDefaultWidgetSettings()
        {
            // Create default settings with all widgets enabled/visible
            var defaultSettings = new WidgetSettingsUi
            {
                DisplaySettings = new DisplaySettingsUi
                {
                    AccountInformation = true,
                    Account = true,
                    Domains = true,
                    Organizations = true,
                    HyperV = true,
                    HostingSpaces = true,
                    SmileBack = true,
                    MicrosoftLinks = true,
                    Documentation = true,
                    Mail = true,
                    Web = true,
                    Databases = true,
                    Accounts = true,
                    Sla = true,
                    Tickets = true,
                    TopCustomersByTickets = true,
                    TopTicketsbyType = true,
                    Employees = true,
                    EmployeesTimecard = true,
                    ScheduledTasks = true,
                    OnBoarding = true,
                    SentimentGrading = true,
                    ServiceWatch = true
                },
                GridTemplate12 = string.Empty,
                GridTemplate24 = string.Empty,
                AccountSettings = new AccountSettingsUi(),
                DomainsSettings = new DomainsSettingsUi(),
                DocumentationSettings = new DocumentationSettingsUi(),
                MailSettings = new MailSettingsUi(),
                WebSettings = new WebSettingsUi(),
                DatabasesSettings = new DatabaseSettingsUi(),
                AccountsSettings = new AccountsSettingsUi(),
                ScheduledTasksSettings = new ScheduledTasksSettingsUi(),
                SmileBackSettings = new SmileBackSettingsUi(),
                HyperVSettings = new HyperVSettingsUi()
            };

            return defaultSettings;
        }

        [HttpPost]
        public async Task SaveUserWidgetSettings(int userId, [FromBody] WidgetSettingsUi settings)
        {
            try
            {
                UserInfo user = await AuthorizedUser.GetUser();
                if (user == null) throw new UnauthorizedAccessException();

                // Uses the same key choice as GetUserWidgetSettings, so a save in viewing mode
                // only changes the signed-in user's view copy, never the viewed user's own
                // WIDGET_SETTINGS.
                if (user.UserId != userId)
                {
                    // Verify that the current user has permission to modify this user
                    bool hasAccess = await Proxies.Users.HasAccessToUserAsync(userId);
                    if (!hasAccess) throw new ForbiddenAccessException($"User {user.UserId} does not have access to modify settings for user {userId}");

                    // Use [WIDGET_VIEW_SETTINGS_{userId}] as the property name for the viewed user's settings
                    string propertyName = $"WIDGET_VIEW_SETTINGS_{userId}";
                    await _userSettingsService.UpdateUserSettings(user.UserId, propertyName, settings); //use session user userId
                }
                else
                {
                    // Save the settings using the properly typed service method
                    await _userSettingsService.UpdateUserSettings(userId,UserSettings.WIDGET_SETTINGS, settings);
                }
            }
            catch (Exception ex)
            {
                // Unlike the read path, every failure is wrapped here, including
                // UnauthorizedAccessException and ForbiddenAccessException.
                throw new InvalidOperationException("Failed to save widget settings", ex);
            }
        }

        [HttpPost]
        public async Task ResetUserWidgetViewSettings(int userId)
        {
            try
            {
                UserInfo user = await AuthorizedUser.GetUser();
                if (user == null) throw new UnauthorizedAccessException();

                // Verify that the current user has permission to modify this user
                bool hasAccess = await Proxies.Users.HasAccessToUserAsync(userId);
                // The access check runs even when userId is the caller's own id, since this method
                // has no self branch.
                if (!hasAccess) throw new ForbiddenAccessException($"User {user.UserId} does not have access to modify settings for user {userId}");

                // Use [WIDGET_VIEW_SETTINGS_{userId}] as the property name for the viewed user's settings
                string propertyName = $"WIDGET_VIEW_SETTINGS_{userId}";

                // Clear the cached view settings for the viewed user
                await _userSettingsService.ClearUserSettingsCache(user.UserId, propertyName);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to reset widget view settings", ex);
            }
        }

        [HttpPost]
        public async Task InviteUser(int userId, bool selfCreatedUser)
        {
            // The invite link is the portal's public base URL joined with the public links path.
            string baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            string messagePath = UrlInfoAddressHelper.PublicLinks;
            await Proxies.Users.ReInviteUserAsync(userId, StringHelper.CombineUrl(baseUrl, messagePath), selfCreatedUser);
        }

        [HttpPost]
        public async Task RejectUser(int userId, string reasonReject)
        {
            await Proxies.Users.RejectUserAsync(userId, reasonReject);
        }

        [HttpPost]
        public async Task UpdateUserReseller(int selectedUserId, int ownerId, UserSpacesUi userSpaces)
        {
            // The user is moved first, and an error code stops the call before any package is
            // changed. The move is not undone if a later package update fails.
            int result = await Proxies.Users.MoveUserAsync(selectedUserId, ownerId);
            if (result.IsError()) throw result.CreateApiException();

            if (userSpaces.UserSpaces != null)
            {
                foreach (var userSpace in userSpaces.UserSpaces)
                {
                    // A new parent package is resolved for each space from its selected plan. A
                    // result of 0 or less falls back to the new owner's first package. If the
                    // owner has none, the value stays at 0 or less and is passed on unchanged.
                    int newParentPackageId = await Proxies.Packages.GetHostingPlanPackageIdAsync(userSpace.SelectedPlanId);
                    if (newParentPackageId <= 0)
                    {
                        var  packages = await Proxies.Packages.GetMyPackagesAsync(ownerId);
                        var comment = packages.FirstOrDefault();
                        if (comment is not null) newParentPackageId = comment.PackageId;
                    }

                    // Spaces without PackageDetails are skipped. A failing update throws mid-loop,
                    // and updates already made to earlier spaces remain.
                    if (userSpace.PackageDetails != null)
                    {
                        int resultPackage = await Proxies.Packages.UpdatePackageResellerDataAsync(userSpace.PackageDetails.PackageId, newParentPackageId, userSpace.SelectedPlanId);
                        if (resultPackage.IsError()) throw resultPackage.CreateApiException();
                    }
                }
            }
        }

        [HttpPost]
        public async Task UpdateUserEditDetails(UserPeerEditDetailsModel user)
        {
            // The model is mapped back to UserInfo and saved. An error code becomes an
            // ApiException before the session is touched.
            UserInfo editUser = user.ToUserInfo();
            int result = await Proxies.Users.UpdateUserTaskAsync(null, editUser, true);
            if (result.IsError()) throw result.CreateApiException();

            UserInfo authUser = await AuthorizedUser.GetUser();
            // Only when users edit themselves is the session entry overwritten with the serialized
            // edited data, so that stored copy matches the change. Edits to other users leave the
            // session as it is.
            if (authUser.UserId == user.UserId)
                Session?.SetString("AuthorizedUserProvider_User", JsonConvert.SerializeObject(editUser));
        }
    }
}
