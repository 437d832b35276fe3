/*
 * Serves the POST endpoints behind editing one active user of an organization, and nearly all of
 * them take the organization item id and account id they act on. Most endpoints pass straight
 * through to a remote call on Proxies or to ActiveUserEditService, returning the result unchanged
 * or mapped through WebMapper. GetActiveUser is the heavy path: it loads the user's general
 * settings and maps them into an edit model. It then lets the service enrich that model and adds
 * blocking, migration, role, sync and edit-permission flags from further proxy calls. The two
 * password endpoints first pass EnsurePermission, which checks the caller's peer-role permission
 * and throws before anything is changed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using NodaTime;
using TalleRex.EnterpriseServer.Base.Users;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;


namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

[ApiController]
[Authorize]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class ActiveUserEditController : ControllerBaseExt, IActiveUserEditController
{
    private readonly ActiveUserEditService _activeUserEditService;
    /// <summary>
    /// Used only by EnsurePermission to check the caller's peer-role permissions.
    /// </summary>
    private readonly PeerRoleService _peerRoleService;

    public ActiveUserEditController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        ActiveUserEditService activeUserEditService,
        PeerRoleService peerRoleService
        ) : base(proxies, authorizedUser)
    {
        _activeUserEditService = activeUserEditService;
        _peerRoleService = peerRoleService;
    }
    [HttpPost]
    public async Task<string> GetActiveUserDisplayName(int orgItemId, int accountId) => 
        await Proxies.Organizations.GetExchangeAccountDisplayNameAsync(orgItemId, accountId);

    [HttpPost]
    public async Task<OrgUserEditModel> GetActiveUser(int orgItemId, int accountId, int packageId)
    {
        // Times the settings load and then the mapping plus service step separately, and both
        // figures end up in result.TimeProfiling.
        var sw = Stopwatch.StartNew();

        var userResult = await Proxies.Organizations.GetUserGeneralSettingsWithExtraDataAsync(orgItemId, accountId);
        var userSettings = userResult;
        sw.Stop();

        string timeProfile = $"GetUserGeneralSettingsWithExtraData: {sw.ElapsedMilliseconds:N0}";
        sw.Restart();

        // The model is built in three passes over the same settings object, and OrgUserDetail must
        // be assigned before its LocationAddressModel can be set.
        var user = WebMapper.ToOrgUserEditModel(userResult);
        user.OrgUserDetail = WebMapper.ToOrgUserDetailModel(userResult);
        user.OrgUserDetail.LocationAddressModel = WebMapper.ToLocationAddressModel(userResult);

        var result = await _activeUserEditService.GetActiveUser(packageId, orgItemId, accountId, user, userResult);
        // Puts the load time before, and the mapping-plus-service time after, whatever profile
        // text the service wrote. For example, a 1234 ms load gives text starting with
        // "GetUserGeneralSettingsWithExtraData: 1,234" under an en-US culture, since N0 groups
        // digits by the current culture.
        result.TimeProfiling = $"{timeProfile}; {result.TimeProfiling}; " +
            $"GetActiveUserService: {sw.ElapsedMilliseconds:N0}";
        // Reset stops and zeroes the stopwatch, so the remaining proxy calls below are not timed.
        sw.Reset();

        result.BlockingExclude = await Proxies.Organizations.GetAccountBlockingExcludingAsync(accountId);

        result.MigrationDestinationAccountId = await Proxies.Organizations.GetMigrationDestinationAccountIdAsync(accountId);

        // Admin status comes from the effective user's role, not from the peer-role permissions
        // used by EnsurePermission.
        var effectiveUser = await AuthorizedUser.GetEffectiveUser();
        result.IsAdmin = effectiveUser.Role == UserRole.Administrator;

        //Just in case
        if (result.IsAdmin == false)
        {
            // Non-administrators never get the disabled-reason details back, whatever the service
            // filled in.
            result.DisabledReason = null;
            result.DisabledTicketNumber = null;
        }

        // The proxy reports whether sync is disabled, so its answer is negated.
        result.IsOnPremiseSyncEnabled = !await Proxies.MicrosoftOnline.IsO365AccountWithOnPremiseSyncDisabledAsync(orgItemId, accountId);

        result.IsRemoteAdMapped = await Proxies.WindowsAgent.IsRemoteAdUserAsync(accountId);

        var orgSettings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        // Editing is locked only when all three hold: app permissions are read-only, user
        // management is not allowed, and the account is an O365 one. A non-O365 user stays
        // editable even in a read-only organization.
        result.EditDisabled = orgSettings.AppPermissionsReadOnly && !orgSettings.AppPermissionsAllowUserManagement && user.IsO365Account;

        return result;
    }

    [HttpPost]
    public async Task<bool> ExternalEmailAddressEnabled(int orgItemId, int accountId, bool isO365Account, ExchangeAccountType accountType)
    {
        return await _activeUserEditService.ExternalEmailAddressEnabled(orgItemId, accountId, isO365Account, accountType);
    }

    [HttpPost]
    public async Task<OrgUserDetailModel> ApplyLocation(int orgItemId, int locationId)
    {
        var result = await _activeUserEditService.ApplyLocation(orgItemId, locationId);
        return result;
    }

    [HttpPost]
    public async Task<string> RenewPasswordForUser(int accountId, int orgItemId, int packageId)
    {
        // The permission check runs before the service call, so a caller without write access gets
        // ForbiddenAccessException and no new password is produced.
        await EnsurePermission(PeerPerm.SecuritySResetOrgPassword, RoleAccessTypeUi.Write);
        var newPassword = await _activeUserEditService.RenewPasswordForUser(accountId, orgItemId, packageId);
        return newPassword;
    }

    [HttpPost]
    public async Task<OrgUserPasswordChangeResult> SetUserPassword(OrgUserPasswordChangeModel model)
    {
        await EnsurePermission(PeerPerm.SecuritySChangeOrgPassword, RoleAccessTypeUi.Write);
        // A null password becomes an empty string, so the service never receives null.
        var result = await _activeUserEditService.SetUserPassword(model.OrgItemId, model.AccountId, model.Password ?? string.Empty);
        return result;
    }

    private async Task EnsurePermission(PeerPerm peerPerm, RoleAccessTypeUi access)
    {
        // Checks the signed-in user from GetUser, not the effective user, against the given
        // permission and access level.
        var user = await AuthorizedUser.GetUser();
        var perm = await _peerRoleService.HasPerm(user, peerPerm, access);
        if (!perm)
        {
            throw new ForbiddenAccessException(peerPerm);
        }
    }

    [HttpPost]
    public async Task<OrgUserEditModel> CancelPasswordRequestReminder(int accountId, OrgUserEditModel user)
    {
        var result = await _activeUserEditService.CancelPasswordRequestReminder(accountId, user);
        return result;
    }

    [HttpPost]
    public async Task<OrgUserEditModel> SetUserPrincipalName(int orgItemId, int accountId, OrgUserEditModel userEditModel)
    {
        return await _activeUserEditService.SetUserPrincipalName(orgItemId, accountId, userEditModel);
    }

    [HttpPost]
    public async Task<OrgUserEditModel> SaveSettings(OrgUserEditModel model)
    {
        var result = await _activeUserEditService.SaveSettings(model);
        return result;
    }

    [HttpPost]
    public async Task<AuthOtpSetupUi> GetAuthOtpSetup(int orgItemId, int accountId)
    {
        var setup = await Proxies.Organizations.GetAuthOtpSetupAsync(orgItemId, accountId);
        return WebMapper.ToAuthOtpSetupUi(setup);
    }

    [HttpPost]
    public Task<bool> SetAuthOtpSetup(int orgItemId, int accountId, string? secret, int? confirmCode)
        => Proxies.Organizations.SetAuthOtpSetupAsync(orgItemId, accountId, secret, confirmCode?.ToString("D6"));

    [HttpPost]
    public Task ResetAuthOtpSetup(int orgItemId, int accountId)
        => Proxies.Organizations.ResetAuthOtpSetupAsync(orgItemId, accountId);

    [HttpPost]
    public Task<bool> HasAuthOtp(int orgItemId, int accountId)
        => Proxies.Organizations.HasAuthOtpAsync(orgItemId, accountId);

    [HttpPost]
    public async Task RevokeUserSessions(int orgItemId, int accountId)
    {
        await Proxies.Organizations.RevokeAllUserSessionsAsync(orgItemId, accountId);
    }

    [HttpPost]
    public async Task RemoveUserMobileDevices(int orgItemId, int accountId)
    {
        await Proxies.Organizations.DisableUserDevicesAsync(orgItemId, accountId);
    }

    [HttpPost]
    public async Task RemoveUserFromAllGroups(int orgItemId, int accountId)
    {
        await Proxies.Organizations.RemoveFromAllGroupsAsync(orgItemId, accountId);
    }

    [HttpPost]
    public async Task<bool?> IsAuthenticatorAvailable(int orgItemId, int accountId)
    {
        var orgSettings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        // With read-only app permissions the authenticator check is not attempted and null is
        // returned, so callers see three states: unknown, true or false.
        if (orgSettings.AppPermissionsReadOnly)
        {
            return null;
        }
        return await Proxies.MicrosoftOnline.CheckGetUserAuthenticatorMethodAsync(orgItemId, accountId);
    }

    [HttpPost]
    public async Task<bool> BeginTwoWayAuthentication(int orgItemId, int accountId)
    {
        var azureBeginAuth = await Proxies.MicrosoftOnline.BeginTwoWayAuthenticationAsync(orgItemId, accountId);
        return azureBeginAuth;
    }

    [HttpPost]
    public async Task<ActiveUsersVerificationResultUi> LastVerificationSecondsAgo(int orgItemId, int accountId)
    {
        var response = await Proxies.MicrosoftOnline.LastVerificationSecondsAgoAsync(orgItemId, accountId);
        return new ActiveUsersVerificationResultUi
        {
            AccountId = accountId,
            SecondsAgo = response.SecondsAgo,
            Method = response.Method.HasValue ? (UserVerificationMethodUi?)response.Method.Value : null
        };
    }

    [HttpPost]
    public async Task<ActiveUsersVerificationResultUi[]> LastVerificationSecondsAgoBatch(int orgItemId, int[] accountIds)
    {
        var response = await Proxies.MicrosoftOnline.LastVerificationSecondsAgoBatchAsync(orgItemId, accountIds);
        // One UI result is built per entry in the returned dictionary, with the account id taken
        // from the key rather than from the accountIds argument.
        return response.Select(kvp => new ActiveUsersVerificationResultUi
        {
            AccountId   = kvp.Key,
            SecondsAgo  = kvp.Value.SecondsAgo,
            Method      = kvp.Value.Method.HasValue ? (UserVerificationMethodUi?)kvp.Value.Method.Value : null
        }).ToArray();
    }

    [HttpPost]
    public async Task<int> ScheduleOrgUserDeferredOnOff(int orgItemId, int accountId, DateTime scheduleDate, bool activate)
    {
        var scheduleId = await Proxies.Organizations.ScheduleOrgUserDeferredOnOffAsync(orgItemId, accountId, scheduleDate, activate);
        return scheduleId;
    }

    [HttpPost]
    public async Task CancelScheduledOrgUserDeferredOnOff(int accountId)
    {
        // Cancellation is keyed by account id alone, with no organization item id.
        await Proxies.Organizations.CancelScheduledOrgUserDeferredOnOffAsync(accountId);
    }

    [HttpPost]
    public async Task<OrganizationUserUi[]> GetMigrationDestinationUsers(int orgItemId)
    {
        var users = await Proxies.Organizations.GetMigrationDestinationUsersAsync(orgItemId);
        return users.ToArray(WebMapper.ToOrganizationUserUi);
    }
}
