/*
 * Exposes account and user operations for the web portal at api/Account/Users/{action}, and the
 * class-level [Authorize] requires an authenticated caller for every action. Most actions forward
 * their arguments to the Users proxy, or once to the Documents proxy, and convert the results with
 * WebMapper. Others go through UsersService, PeerRoleService or ConnectWiseService. Where a user
 * id is optional, it falls back to the logged-in or effective user from AuthorizedUser. Two pieces
 * of state outlive a request: a session entry cleared after the logged-in user's own account is
 * updated, and a per-user cache entry holding the last selected tenant.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Account;
using TalleRex.Core.WebPortal.Server.Services.ConnectWise;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Http;
using PeerRole = TalleRex.Base.Access.PeerPerm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.EnterpriseServer.Base;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
    [Authorize]
    [ApiController]
    [Route("api/Account/[controller]/[action]")]
    public class UsersController : ControllerBaseExt, IUsersController
    {
        private readonly ConnectWiseService _connectWiseService;
        private readonly UsersService _usersService;
        private readonly PeerRoleService _peerRoleService;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly CacheService _cacheService;
        /// <summary>
        /// Session key whose value UpdateUserAccount removes once the logged-in user edits their
        /// own account.
        /// </summary>
        private const string AuthorizedUserSessionKey = "AuthorizedUserProvider_User";
        /// <summary>
        /// Composite format template with one placeholder for the logged-in user's UserId, so each
        /// user gets a separate cache slot.
        /// </summary>
        private const string LastSelectedTenantCacheKey = "LastSelectedTenant-{0}";

        /// <summary>
        /// Null when there is no current HttpContext; callers use ?. so a missing context skips
        /// session work instead of throwing.
        /// </summary>
        private ISession? Session => _httpContextAccessor.HttpContext?.Session;

        public UsersController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            UsersService usersService,
            ConnectWiseService connectWiseService,
            PeerRoleService peerRoleService,
            IHttpContextAccessor httpContextAccessor,
            CacheService cacheService)
            : base(proxies, authorizedUser)
        {
            _usersService = usersService;
            _connectWiseService = connectWiseService;
            _peerRoleService = peerRoleService;
            _httpContextAccessor = httpContextAccessor;
            _cacheService = cacheService;
        }

        [HttpPost]
        public async Task<UserEditModel> GetCurrentUserInfo()
        {
            var user = await Proxies.Users.GetCurrentLoggedPeerAsync();
            var mapped = WebMapper.ToUserEditModel(user);

            // Only peers and the account whose Id is 1 get a second round trip for PAM shadow
            // groups; for everyone else PAMIdentityGroups keeps whatever the mapper set.
            if (user.IsPeer || user.Id == 1)
            {
                var res = await Proxies.Users.GetCurrentUserPAMShadowGroupAsync();
                // Each group's ServicePAMShadowGroupId is rendered as a string through
                // interpolation.
                mapped.PAMIdentityGroups = res.Select(res => $"{res.ServicePAMShadowGroupId}").ToList();
            }

            // Items-per-page is looked up by the mapped UserId after mapping, since the proxy's
            // user object does not supply it here.
            mapped.ItemsPerPage = await _usersService.GetItemPerPage(mapped.UserId);
            return mapped;
        }

        [HttpPost]
        public async Task<UserUi> GetUserInfo(int? userId)
        {
            // Resolves a null id, or the caller's own id, from AuthorizedUser without a proxy
            // call; see GetUserInfoByUserId.
            var userInfo = await GetUserInfoByUserId(userId);
            return WebMapper.ToUserUi(userInfo);
        }

        [HttpPost]
        public async Task<UserUi> GetUserInfoIfAvailable(int? userId)
        {
            // Uses the same resolution as GetUserInfo, so an id that cannot be resolved surfaces
            // whatever GetUserByIdAsync does.
            var userInfo = await GetUserInfoByUserId(userId);
            return WebMapper.ToUserUi(userInfo);
        }

        [HttpPost]
        public async Task<UserTableRow[]> GetCustomersAll(int? userId, bool includeChildCustomers = false)
        {
            // A missing id falls back to the effective user rather than the logged-in user; if
            // neither exists, the request is rejected.
            userId ??= (await AuthorizedUser.GetEffectiveUserOrNull())?.UserId;

            if (userId is null)
            {
                throw new UnauthorizedAccessException();
            }

            // includeChildCustomers is passed straight through to the proxy, and each returned
            // item becomes one table row.
            var res = await Proxies.Users.GetUsersAsync(userId.Value, false, includeChildCustomers);
            return res.Select(item => WebMapper.ToUserTableRow(item)).ToArray();
        }

        [HttpPost]
        public async Task<int> AddCustomer(UserCreationModel user)
        {
            // A ConnectWise company id from a caller without edit access is silently dropped, so
            // the customer is still created, just without that link.
            if (!string.IsNullOrWhiteSpace(user.ConnectWiseCompanyId) &&
                !await _connectWiseService.UserHaveAccessToEditConnectWiseCompanyId())
                user.ConnectWiseCompanyId = null;

            var res = await _usersService.AddCustomer(user);
            return res;
        }

        [HttpPost]
        public async Task<PasswordPolicy> GetPasswordPolicy(int? userId)
        {
            // Unlike GetCustomersAll, a null id here falls back to the logged-in user from
            // GetUser, not to the effective user.
            var policy = await Proxies.Users.GetPasswordPolicyAsync(
                userId ?? (await AuthorizedUser.GetUser()).UserId);

            return WebMapper.ToPasswordPolicy(policy);
        }

        [HttpPost]
        public async Task<int[]> GetPackageIdsNoRecurse(int userId)
        {
            var res = await _usersService.GetPackageIdsNoRecurse(userId);
            return res;
        }

        [HttpPost]
        public async Task<List<ResellerRow>> GetResellers()
        {
            var res = await Proxies.Users.GetResellersAsync();

            var resellers = new List<ResellerRow>();

            // Only the first table of the returned DataSet is read; ResellerUserID is cast
            // directly to int, and a DBNull name becomes an empty string through ToString.
            foreach (System.Data.DataRow resellerRow in res.Tables[0].Rows)
            {
                resellers.Add(new ResellerRow
                {
                    ResellerUserID = (int)resellerRow["ResellerUserID"],
                    ResellerName = resellerRow["ResellerName"].ToString()
                });
            }

            return resellers;
        }

        public async Task UpdateUserAccount(UserEditModel model, bool usePeerMethod, bool isLoggedUser)
        {
            // The update runs first, so if it throws, the session entry is left in place.
            await _usersService.UpdateUser(model, usePeerMethod);

            if (isLoggedUser)
            {
                // Cleared only when the caller says the edited account is the logged-in one.
                Session?.Remove(AuthorizedUserSessionKey);
            }
        }

        public async Task ChangeUserPassword(int userId, string password)
        {
            int res = await Proxies.Users.ChangeUserPasswordAsync(userId, password);
            // The proxy reports failure through its integer result instead of throwing, so
            // ApiExceptionHelper turns an error code into an exception for the client.
            if (ApiExceptionHelper.IsError(res))
            {
                throw ApiExceptionHelper.CreateApiException(res);
            }
        }

        [HttpPost]
        public async Task<AiApiKeyMetadataUi?> GetAiApiKeyMetadata(int userId)
        {
            var metadata = await Proxies.Users.GetAiApiKeyMetadataAsync(userId);

            // Null metadata is passed through as null instead of being mapped.
            return metadata is null ? null : WebMapper.ToAiApiKeyMetadataUi(metadata);
        }

        [HttpPost]
        public Task<string> GenerateAiApiKey(int userId, DateTime? validTo)
        {
            return Proxies.Users.GenerateAiApiKeyAsync(userId, validTo);
        }

        [HttpPost]
        public Task RevokeAiApiKey(int userId)
        {
            return Proxies.Users.RevokeAiApiKeyAsync(userId);
        }

        public async Task<string?> GetExternalLoginIdentity(ExternalLoginTypeUi externalLoginType, int userId)
        {
            var loggedUser = await AuthorizedUser.GetUser();

            // Compares against the logged-in user's Id. A match uses the current-user proxy call,
            // which takes no user id; any other id goes to the per-user call.
            if (loggedUser.Id == userId)
            {
                return await Proxies.Users.GetCurrentUserExternalLoginIdentityAsync(WebMapper.ToExternalLoginType(externalLoginType));
            }

            return await Proxies.Users.GetExternalLoginIdentityAsync(
                WebMapper.ToExternalLoginType(externalLoginType), userId);
        }

        public Task BindPeerToOrgUser(int accountId, int? peerId)
        {
            return Proxies.Users.BindPeerToUserAsync(accountId, peerId);
        }

        public Task<int?> GetLinkedPeerIdByOrgUserAccountId(int accountId)
        {
            return Proxies.Users.GetLinkedPeerIdByOrgUserAccountIdAsync(accountId);
        }

        public async Task<RoleAccessTypeUi> GetRoleAccessToTwoFactorAuth()
        {
            // Returns the caller's access level for ManageTwoFactorAuth rather than a yes or no
            // answer.
            var result = await _peerRoleService.GetPermAccess(await AuthorizedUser.GetUser(),
                PeerRole.ManageTwoFactorAuth);
            return result;
        }

        [HttpPost]
        public async Task<bool> IsTwoFactorProviderRequired(int userId)
        {
            var res = await Proxies.Users.IsTwoFactorProviderRequiredAsync(userId);
            return res;
        }

        [HttpPost]
        public async Task<string?> GetUserImage(int userId)
        {
            var res = await Proxies.Users.GetUserImageAsync(userId);
            // An empty or null image string is normalised to null, so the client only has to check
            // one case.
            return !String.IsNullOrEmpty(res) ? res : null;
        }

        [HttpPost]
        public async Task<string?> GetCurrentUserImage()
        {
            var res = await Proxies.Users.GetCurrentUserImageAsync();
            return !String.IsNullOrEmpty(res) ? res : null;
        }

        [HttpPost]
        public async Task<bool> ConfirmAuthOtp(int? code)
        {
            // A missing code returns false without contacting the server.
            if (code == null) return false;
            // The numeric code is sent as its six-digit string, so leading zeros lost by the int
            // binding are put back, together with the client IP.
            var res = await Proxies.Users.ConfirmAuthOtpAsync(code.Value.ToString("D6"), this.GetClientIP());
            return res;
        }

        [HttpPost]
        public async Task<AuthOtpSetupUi> GetAuthOtpSetup(int userId)
        {
            var result = await Proxies.Users.GetAuthOtpSetupAsync(userId);
            return WebMapper.ToAuthOtpSetupUi(result);
        }

        [HttpPost]
        public async Task<bool> SetAuthOtpSetup(int userId, string secret, int? code)
        {
            // A missing secret or code fails the setup with false before any proxy call, and the
            // code is zero-padded to six digits just as in ConfirmAuthOtp.
            if (secret == null || code == null) return false;
            var res = await Proxies.Users.SetAuthOtpSetupAsync(userId, secret, code.Value.ToString("D6"));
            return res;
        }

        [HttpPost]
        public async Task ResetAuthOtpSetup(int userId)
        {
            await Proxies.Users.ResetAuthOtpSetupAsync(userId);
        }

        [HttpPost]
        public Task DissociateExternalLogin(ExternalLoginTypeUi externalLoginType, int userId)
        {
            return Proxies.Users.DissociateExternalLoginAsync(WebMapper.ToExternalLoginType(externalLoginType), userId);
        }

        [HttpPost]
        public Task DissociateExternalLoginForced(ExternalLoginTypeUi externalLoginType, int userId)
        {
            return Proxies.Users.DissociateExternalLoginForcedAsync(
                WebMapper.ToExternalLoginType(externalLoginType), userId);
        }

        [HttpPost]
        public async Task<UserUi?> GetEffectiveUser()
        {
            var user = await AuthorizedUser.GetEffectiveUserOrNull();
            // Returns null when there is no effective user instead of throwing.
            return user != null ? WebMapper.ToUserUi(user) : null;
        }

        [HttpPost]
        public async Task DeleteUser(UserDeletionOptions? userDeletionOptions)
        {
            // A null body is a no-op; the call returns without deleting anything.
            if (userDeletionOptions is null) return;

            // The two organisation id lists go to the proxy unchanged, next to the user id, and an
            // error code is turned into an exception just as in ChangeUserPassword.
            int res = await Proxies.Users.DeleteUserAsync(userDeletionOptions.UserId,
                userDeletionOptions.OrgIdsForLeaveO365Users, userDeletionOptions.OrgIdsForRemovePartnerRelationship);
            if (ApiExceptionHelper.IsError(res))
            {
                throw ApiExceptionHelper.CreateApiException(res);
            }
        }

        public async Task<UserDeletingSummaryUi?> GetUserDeletingSummary(int userId)
        {
            var res = await _usersService.GetUserDeletingSummary(userId);
            return res;
        }

        [HttpPost]
        public async Task<bool> IsPeerOrgUser(int peerId)
        {
            // Ids of zero or below return false without a proxy call.
            if (peerId <= 0) return false;

            var exchangeAccount = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(peerId);
            // A peer counts as an org user exactly when a linked org account is found.
            return exchangeAccount is not null;
        }

        [HttpPost]
        public async Task<int[]> GetPeerOrgUserIds(int userId)
        {
            var res = await Proxies.Users.GetPeerOrgUserIdsAsync(userId);
            return res;
        }

        [HttpPost]
        public async Task<int> GetUsersCount(int ownerId, UserRoleUi userRoleUi)
        {
            // The UI role enum is converted to the server-side UserRole before counting.
            var role = WebMapper.MapEnum<TalleRex.EnterpriseServer.Base.Users.UserRole>(userRoleUi);
            var res = await Proxies.Users.GetUsersCountAsync(ownerId, role);
            return res;
        }

        [HttpPost]
        public async Task<int> GetPeersCount(int ownerId)
        {
            var res = await Proxies.Users.GetPeersCountAsync(ownerId);
            return res;
        }

        [HttpPost]
        public async Task<bool> GetDocumentationEnableOverrideAuthorizerPeerForOrg(int userId)
        {
            // Only the Authorizers flag of the documentation settings for the user is returned.
            var res = (await Proxies.Documents.DocumentationEnabledAsync(userId)).Authorizers;
            return res;
        }

        [HttpPost]
        public async Task<bool> HasPeerAccessToAuthorizerSettings()
        {
            // Asks PeerRoleService for AuthorizerSettings without an access type; the next action
            // asks for Edit access specifically.
            var result = await _peerRoleService.HasPerm(PeerRole.AuthorizerSettings);
            return result;
        }

        [HttpPost]
        public async Task<bool> HasPeerEditAccessToAuthorizerSettings()
        {
            var result = await _peerRoleService.HasPerm(PeerRole.AuthorizerSettings, RoleAccessTypeUi.Edit);
            return result;
        }

        /// <summary>
        /// Whether the signed-in user may open the PAM access history (the PAM page's history button): the
        /// permission that the history's requests list demands.
        /// </summary>
        [HttpPost]
        public async Task<bool> HasUserAccessToPAMHistory(int userId)
        {
            // The userId argument is not used; the check runs against the signed-in caller's
            // permissions.
            return await _peerRoleService.HasPerm(PeerRole.ViewAuditLogsUserRequests);
        }

        [HttpPost]
        public async Task<string> GetUserRateType(int peerId)
        {
            // "Salary" is returned only when no settings or settings array come back. If the array
            // exists but has no rate type value, the result is "Hourly"; a stored value is
            // returned as is.
            string rateType = "Salary";

            var userSettings =
                    await Proxies.Users.GetUserSettingsAsync(peerId, UserSettings.RATE_TYPE);
            if (userSettings?.SettingsArray != null)
            {
                rateType = userSettings[UserSettings.RATE_TYPE] ?? "Hourly";
            }

            return rateType;
        }

        /// <summary>
        /// Resolution order is null or own id, then the effective user's id, then a proxy lookup.
        /// For example, logged-in user 10 acting as effective user 25: an id of 10 or null returns
        /// user 10, 25 returns the effective user, and 40 triggers GetUserByIdAsync(40).
        /// </summary>
        private async Task<UserInfo> GetUserInfoByUserId(int? userId)
        {
            var loggedUser = await AuthorizedUser.GetUser();
            if (userId is null || loggedUser.UserId == userId)
            {
                return loggedUser;
            }
            // Matching the effective id avoids a proxy round trip by reusing the user
            // AuthorizedUser already tracks.
            if (userId == UserInfoHelper.EffectiveUserId(loggedUser))
            {
                return await AuthorizedUser.GetEffectiveUser();
            }
            return await Proxies.Users.GetUserByIdAsync(userId.Value);
        }

        [HttpPost]
        public async Task<bool> IsUserStatusChangeTaskScheduled(int userId)
        {
            var result = await Proxies.Users.IsUserStatusChangeTaskScheduledAsync(userId);
            return result;
        }

        [HttpPost]
        public async Task SaveLastSelectedTenant(int selectedUserId)
        {
            var cacheKey = await GetLastSelectedTenantCacheKey();
            // The sliding expiry of one hour is renewed on access, so the selection expires only
            // after an hour without use.
            await _cacheService.SetSlidingAsync(cacheKey, selectedUserId, TimeSpan.FromHours(1));
        }

        [HttpPost]
        public async Task<int> GetLastSelectedTenant()
        {
            var cacheKey = await GetLastSelectedTenantCacheKey();
            // Reads the slot keyed to the caller, so one user never sees another user's last
            // selected tenant.
            var result = await _cacheService.GetAsync<int>(cacheKey);
            return result;
        }

        private async Task<string> GetLastSelectedTenantCacheKey()
        {
            var loggedUser = await AuthorizedUser.GetUser();
            // For example, logged-in UserId 42 gives the key "LastSelectedTenant-42".
            return string.Format(LastSelectedTenantCacheKey, loggedUser.UserId);
        }

        [HttpPost]
        public async Task<string?> GeneratePeerUsernameForOrgUser(int accountId, int orgItemId)
        {
            var result = await Proxies.Users.GeneratePeerUsernameForOrgUserAsync(accountId, orgItemId);
            return result;
        }

        [HttpPost]
        public async Task<TablePagedDataUi<SecurityComplianceDataColumnUi>> GetSecurityComplianceDataColumns(
            DataQueryOptionsUi dataQueryOptionsUi)
        {
            // The UI query options are mapped to server options so that paging and filtering
            // happen on the server.
            var dataQueryOptions = WebMapper.ToDataQueryOptions(dataQueryOptionsUi);
            var columns = await Proxies.Users.GetSecurityComplianceDataColumnsAsync(dataQueryOptions);
            var columnsUi = columns.Data.ToArray(WebMapper.ToSecurityComplianceDataColumnUi);
            // Total is taken from the server result, not from the length of the mapped page, so
            // the client can page through the full result set.
            return new TablePagedDataUi<SecurityComplianceDataColumnUi>()
            {
                Data = columnsUi,
                Total = columns.Total
            };
        }

        [HttpPost]
        public async Task<SecurityComplianceDataColumnUi> GetSecurityComplianceDataColumn(int id)
        {
            var column = await Proxies.Users.GetSecurityComplianceDataColumnAsync(id);
            return WebMapper.ToSecurityComplianceDataColumnUi(column);
        }

        [HttpPost]
        public async Task UpdateSecurityComplianceDataColumn(SecurityComplianceDataColumnUi securityComplianceDataColumnUi)
        {
            // The UI column is mapped back to the server type before the update; the call returns
            // nothing, so failures show up only as exceptions from the proxy.
            var securityComplianceDataColumn = WebMapper.ToSecurityComplianceDataColumn(securityComplianceDataColumnUi);
            await Proxies.Users.UpdateSecurityComplianceDataColumnAsync(securityComplianceDataColumn);
        }

        [HttpPost]
        public async Task<SecurityComplianceDataColumnValueSnapshotUi[]> GetSecurityComplianceDataColumnValuesSnapshot(int orgItemId)
        {
            var snapshot = await Proxies.Users.GetSecurityComplianceDataColumnValuesSnapshotAsync(orgItemId);
            // Each snapshot entry for the organisation item is mapped one to one into the returned
            // array.
            return snapshot.ToArray(WebMapper.ToSecurityComplianceDataColumnValueSnapshotUi);
        }
    }
}
