/*
 * Exposes the user, peer, settings, OTP, peer-role, invitation, mail-template, external-login,
 * notification-group and security-compliance operations of one esUsersController as awaitable
 * methods. Every method forwards its arguments unchanged to that controller, which is built once
 * in the constructor. Calls the controller already exposes as awaitables are awaited directly. The
 * others are wrapped in Task.Run, which queues them to the thread pool and, through its unwrapping
 * overload, also accepts a delegate that returns a task. Sequence results are turned into arrays
 * with ToArray before they are returned. The only shared state is the controller, so any required
 * call order comes from it, not from this wrapper.
 */
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Users;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin;

/// <summary>
/// Keeps nothing but the controller it builds, so a caller that needs different dependencies, such
/// as another security context, needs another instance.
/// </summary>
public class esUsers
{
    /// <summary>
    /// Assigned only in the constructor and never replaced, so every call on one instance,
    /// including calls running at the same time on pool threads, reaches the same controller.
    /// </summary>
    private readonly esUsersController _base;

    /// <summary>
    /// The six dependencies go to the controller unchanged and are not checked here. A null
    /// argument is therefore handled, or not, by the controller.
    /// </summary>
    public esUsers(IUserController userController, IAuthController authController, IAuthOtpService authOtpService, IDbContextFactory dbContextFactory,
        ISystemController systemController, SecurityContext securityContext)
    {
        _base = new esUsersController(userController, authController, authOtpService, dbContextFactory, systemController, securityContext);
    }

    /// <summary>
    /// For this and every Task.Run wrapper, the controller call runs on a pool thread. An exception
    /// it throws does not surface at the call; it is stored in the returned task and rethrown when
    /// the caller awaits.
    /// </summary>
    public async Task<bool> HasAccessToUserAsync(int userId)
    {
        return await Task.Run(() => _base.HasAccessToUser(userId));
    }

    public async Task<UserInfo> GetUserByIdAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserById(userId));
    }

    public async Task<TinyUser> GetTinyUserAsync(int userId)
    {
        return await Task.Run(() => _base.GetTinyUser(userId));
    }

    /// <summary>
    /// The return type is nullable, so the controller may return no role. A null result reaches the
    /// caller unchanged and must be handled there.
    /// </summary>
    public async Task<UserRole?> GetUserRoleByIdAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserRoleById(userId));
    }

    public async Task<string> GetUserCompanyAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserCompany(userId));
    }

    public async Task<string> GetUserImageAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserImage(userId));
    }

    /// <summary>
    /// No id is passed, so the controller decides which user is meant. The result can differ
    /// between instances built with different security contexts.
    /// </summary>
    public async Task<string> GetCurrentUserImageAsync()
    {
        return await Task.Run(() => _base.GetCurrentUserImage());
    }

    public async Task<UserInfo> GetUserPeerByIdAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserPeerById(userId));
    }

    public async Task<UserInfo> GetCurrentLoggedPeerAsync()
    {
        return await Task.Run(() => _base.GetCurrentLoggedPeer());
    }

    public async Task<UserSettings> GetCurrentUserBrandingPolicyAsync()
    {
        return await Task.Run(() => _base.GetCurrentUserBrandingPolicy());
    }

    public async Task<UserSettings> GetPeerPolicyAsync(int userId)
    {
        return await Task.Run(() => _base.GetPeerPolicy(userId));
    }

    /// <summary>
    /// Both policy names are forwarded exactly as given, with no trimming, null check or case
    /// change. An unknown name is handled by the controller.
    /// </summary>
    public async Task<bool> IsPolicyEnabledAsync(int userId, string policyName, string policyEnabledName)
    {
        return await Task.Run(() => _base.IsPolicyEnabled(userId, policyName, policyEnabledName));
    }

    public async Task<UserInfo> GetCurrentLoggedEffectiveUserAsync()
    {
        return await Task.Run(() => _base.GetCurrentLoggedEffectiveUser());
    }

    public async Task<UserInfo> GetUserByUsernameAsync(string username)
    {
        return await Task.Run(() => _base.GetUserByUsername(username));
    }

    /// <summary>
    /// ToArray sits outside the Task.Run lambda, so it runs after the await, on the caller's
    /// continuation. If the controller returns a deferred sequence, enumerating it, and any work
    /// that enumeration does, happens there rather than on the pool thread. A null result would
    /// make ToArray throw ArgumentNullException at that point.
    /// </summary>
    public async Task<UserInfo[]> GetUsersAsync(int ownerId, bool recursive, bool includeChildCustomers)
    {
        return (await Task.Run(() => _base.GetUsers(ownerId, recursive, includeChildCustomers))).ToArray();
    }

    public async Task<UserInfo[]> GetUsersWithPeersAsync(int ownerId, bool recursive, bool includePeers)
    {
        return (await Task.Run(() => _base.GetUsersWithPeers(ownerId, recursive, includePeers))).ToArray();
    }

    public async Task<int> GetUsersCountAsync(int userId, UserRole userRole)
    {
        return await Task.Run(() => _base.GetUsersCount(userId, userRole));
    }

    public async Task<int> GetPeersCountAsync(int userId)
    {
        return await Task.Run(() => _base.GetPeersCount(userId));
    }

    /// <summary>
    /// Paging and filter values are forwarded unchanged. The wrapper neither clamps negative or
    /// zero startRow and maximumRows nor checks filterColumn and sortColumn, so those rules belong
    /// to the controller.
    /// </summary>
    public async Task<DataSet> GetUsersPagedAsync(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows)
    {
        return await Task.Run(() => _base.GetUsersPaged(userId, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows));
    }

    /// <summary>
    /// Takes the same parameters as the non-recursive variant and forwards them in the same order.
    /// Only the controller method called differs.
    /// </summary>
    public async Task<DataSet> GetUsersPagedRecursiveAsync(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows)
    {
        return await Task.Run(() => _base.GetUsersPagedRecursive(userId, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows));
    }

    public async Task<DataSet> GetUsersSummaryAsync(int userId)
    {
        return await Task.Run(() => _base.GetUsersSummary(userId));
    }

    public async Task<DataSet> GetRawUserPeersAsync(int userId)
    {
        return await Task.Run(() => _base.GetRawUserPeers(userId));
    }

    public async Task<UserInfo[]> GetUserPeersAsync(int userId)
    {
        return (await Task.Run(() => _base.GetUserPeers(userId))).ToArray();
    }

    public async Task<UserPeerLocationsInfo> GetUserPeerLocationsAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserPeerLocations(userId));
    }

    public async Task<TinyUser[]> GetUserParentsAsync(int userId)
    {
        return (await Task.Run(() => _base.GetUserParents(userId))).ToArray();
    }

    public async Task<DataSet> GetResellersAsync()
    {
        return await Task.Run(() => _base.GetResellers());
    }

    /// <summary>
    /// The lambda captures user by reference. Changes the caller makes to that UserInfo after this
    /// call starts, but before the pool thread runs, are visible to the controller, so the object
    /// should not be changed until the task is awaited.
    /// </summary>
    public async Task<int> AddUserAsync(int ownerId, UserInfo user, bool sendLetter, string password)
    {
        return await Task.Run(() => _base.AddUser(ownerId, user, sendLetter, password));
    }

    public async Task<int> AddPeerAsync(int ownerId, UserInfo user, bool sendLetter, string password)
    {
        return await Task.Run(() => _base.AddPeer(ownerId, user, sendLetter, password));
    }

    /// <summary>
    /// Differs from AddPeerAsync only in the extra baseUrl argument, which is forwarded unchanged.
    /// </summary>
    public async Task<int> AddUserPeerAsync(int ownerId, UserInfo user, bool sendLetter, string password, string baseUrl)
    {
        return await Task.Run(() => _base.AddUserPeer(ownerId, user, sendLetter, password, baseUrl));
    }

    public async Task RemoveNeedApprovingForUserAsync(int userId)
    {
        await Task.Run(() => _base.RemoveNeedApprovingForUser(userId));
    }

    /// <summary>
    /// A null peerId is forwarded as null. Whether that unbinds or is rejected is decided by the
    /// controller.
    /// </summary>
    public async Task BindPeerToUserAsync(int userId, int? peerId)
    {
        await Task.Run(() => _base.BindPeerToUser(userId, peerId));
    }

    public async Task<int[]> GetPeerOrgUserIdsAsync(int userId)
    {
        return await Task.Run(() => _base.GetPeerOrgUserIds(userId));
    }

    public async Task<int?> GetLinkedPeerIdByOrgUserAccountIdAsync(int accountId)
    {
        return await Task.Run(() => _base.GetLinkedPeerIdByOrgUserAccountId(accountId));
    }

    public async Task<ExchangeAccount> GetLinkedOrgUserByPeerIdAsync(int peerId)
    {
        return await Task.Run(() => _base.GetLinkedOrgUserByPeerId(peerId));
    }

    /// <summary>
    /// taskId is forwarded as given. The int result is the controller's value, returned as is.
    /// </summary>
    public async Task<int> UpdateUserTaskAsync(string taskId, UserInfo user, bool withPamGroups)
    {
        return await Task.Run(() => _base.UpdateUserTask(taskId, user, withPamGroups));
    }

    public async Task<int> UpdateUserPeerTaskAsync(string taskId, UserInfo user, bool withPamGroups)
    {
        return await Task.Run(() => _base.UpdateUserPeerTask(taskId, user, withPamGroups));
    }

    public async Task<int> MoveUserAsync(int userId, int newOwnerId)
    {
        return await Task.Run(() => _base.MoveUser(userId, newOwnerId));
    }

    public async Task<int> SetUserPeerLocationsAsync(int userId, UserPeerLocationsInfo info)
    {
        return await Task.Run(() => _base.SetUserPeerLocations(userId, info));
    }

    /// <summary>
    /// The doubled suffix comes from wrapping a controller method already named UpdateUserAsync.
    /// Task.Run's overload for a task-returning delegate unwraps it, so the caller awaits the int
    /// either way.
    /// </summary>
    public async Task<int> UpdateUserAsyncAsync(UserInfo user, bool withPamGroups)
    {
        return await Task.Run(() => _base.UpdateUserAsync(user, withPamGroups));
    }

    public async Task CleanUserTwoFactorTokenAsync(int userId)
    {
        await Task.Run(() => _base.CleanUserTwoFactorToken(userId));
    }

    /// <summary>
    /// Both arrays are passed by reference without copying, so the controller sees the caller's own
    /// instances. Null or empty arrays reach it unchanged.
    /// </summary>
    public async Task<int> DeleteUserAsync(int userId, int[] organizationIdsForLeaveO365Users, int[] organizationsIdsForRemovePartnerRelationship)
    {
        return await Task.Run(() => _base.DeleteUser(userId, organizationIdsForLeaveO365Users, organizationsIdsForRemovePartnerRelationship));
    }

    public async Task<int> ChangeUserPasswordAsync(int userId, string password)
    {
        return await Task.Run(() => _base.ChangeUserPassword(userId, password));
    }

    public async Task<AiApiKeyMetadata> GetAiApiKeyMetadataAsync(int userId)
    {
        return await Task.Run(() => _base.GetAiApiKeyMetadata(userId));
    }

    /// <summary>
    /// A null validTo is forwarded as null, and any meaning of a missing expiry is decided by the
    /// controller.
    /// </summary>
    public async Task<string> GenerateAiApiKeyAsync(int userId, DateTime? validTo)
    {
        return await Task.Run(() => _base.GenerateAiApiKey(userId, validTo));
    }

    public async Task RevokeAiApiKeyAsync(int userId)
    {
        await Task.Run(() => _base.RevokeAiApiKey(userId));
    }

    public async Task<int> ChangeUserStatusAsync(int userId, UserStatus status)
    {
        return await Task.Run(() => _base.ChangeUserStatus(userId, status));
    }

    /// <summary>
    /// Calls a different controller method from ChangeUserStatusAsync with the same arguments. The
    /// wrapper adds nothing to tell the two apart.
    /// </summary>
    public async Task<int> RunChangeUserStatusTaskAsync(int userId, UserStatus status)
    {
        return await Task.Run(() => _base.RunChangeUserStatusTask(userId, status));
    }

    public async Task<bool> IsUserStatusChangeTaskScheduledAsync(int userId)
    {
        return await Task.Run(() => _base.IsUserStatusChangeTaskScheduled(userId));
    }

    public async Task<int> GetDaysAfterWhichNotifyAsync(int userId)
    {
        return await Task.Run(() => _base.GetDaysAfterWhichNotify(userId));
    }

    /// <summary>
    /// Takes isPeer first, unlike the neighbouring settings getters, so positional callers must
    /// keep that order.
    /// </summary>
    public async Task<UserSettings> GetUserSettingsNotInheritedAsync(bool isPeer, int userId, string settingsName)
    {
        return await Task.Run(() => _base.GetUserSettingsNotInherited(isPeer, userId, settingsName));
    }

    public async Task<UserSettings> GetUserSettingsAsync(int userId, string settingsName)
    {
        return await Task.Run(() => _base.GetUserSettings(userId, settingsName));
    }

    /// <summary>
    /// Awaited directly with no Task.Run. The controller method therefore starts on the caller's
    /// thread and runs there until its first incomplete await.
    /// </summary>
    public async Task<string> TestStoredAiReportingBlobConnectionAsync(int userId, string containerName)
    {
        return await _base.TestStoredAiReportingBlobConnection(userId, containerName);
    }

    public async Task<UserSettings> GetAdminUserAutomationIntegrationPolicyAsync()
    {
        return await Task.Run(() => _base.GetAdminUserAutomationIntegrationPolicy());
    }

    public async Task<UserSettings> GetAdminExchangePolicyAsync()
    {
        return await Task.Run(() => _base.GetAdminExchangePolicy());
    }

    public async Task<PublicGlobalConnectWisePolicy> GetAdminConnectWisePolicyAsync()
    {
        return await Task.Run(() => _base.GetAdminConnectWisePolicy());
    }

    public async Task<UserSettings> GetAdminGlobalExchangeOnlineSecurityPolicyAsync()
    {
        return await Task.Run(() => _base.GetAdminGlobalExchangeOnlineSecurityPolicy());
    }

    public async Task<UserSettings> GetAdminSecurityCompliancePolicyAsync()
    {
        return await Task.Run(() => _base.GetAdminSecurityCompliancePolicy());
    }

    public async Task<UserSettings> GetAdminAzureBackupReportPolicyAsync()
    {
        return await Task.Run(() => _base.GetAdminAzureBackupReportPolicy());
    }

    public async Task<UserSettings> GetAuthorizerOwnerPolicyAsync()
    {
        return await Task.Run(() => _base.GetAuthorizerOwnerPolicy());
    }

    /// <summary>
    /// The reseller visibility flags from here on take no arguments and are awaited directly, so
    /// their work starts on the caller's thread.
    /// </summary>
    public async Task<bool> HidePoliciesMenuForResellersAsync()
    {
        return await _base.HidePoliciesMenuForResellers();
    }

    public async Task<bool> IsHostingPlansHiddenForResellersAsync()
    {
        return await _base.IsHostingPlansHiddenForResellers();
    }

    public async Task<bool> IsPeerRolesHiddenForResellersAsync()
    {
        return await _base.IsPeerRolesHiddenForResellers();
    }

    public async Task<bool> IsHostingAddOnsHiddenForResellersAsync()
    {
        return await _base.IsHostingAddOnsHiddenForResellers();
    }

    public async Task<bool> IsSpaceAddOnsQuotaOverrideHiddenForResellersAsync()
    {
        return await _base.IsSpaceAddOnsQuotaOverrideHiddenForResellers();
    }

    public async Task<bool> IsListChildCustomersInParentCustomerListsAsync()
    {
        return await _base.IsListChildCustomersInParentCustomerLists();
    }

    public async Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabledAsync()
    {
        return await _base.IsMsSqlWebsiteApplicationPoolUsersEnabled();
    }

    /// <summary>
    /// Forwards the same userId and settingsName pair as GetUserSettingsAsync but calls a different
    /// controller lookup.
    /// </summary>
    public async Task<UserSettings> GetUserHostSettingsAsync(int userId, string settingsName)
    {
        return await Task.Run(() => _base.GetUserHostSettings(userId, settingsName));
    }

    /// <summary>
    /// The settings update wrappers that follow all forward userId and the same settings object by
    /// reference and return the controller's int unchanged. The object should not be changed until
    /// the task is awaited.
    /// </summary>
    public async Task<int> UpdateUserSettingsAsync(int userId, UserSettings settings)
    {
        return await Task.Run(() => _base.UpdateUserSettings(userId, settings));
    }

    public async Task<int> UpdateUserAccountPolicySettingsAsync(int userId, UserSettings settings)
    {
        return await Task.Run(() => _base.UpdateUserAccountPolicySettings(userId, settings));
    }

    public async Task<int> UpdateAssetTypesSettingsAsync(int userId, UserSettings settings)
    {
        return await Task.Run(() => _base.UpdateAssetTypesSettings(userId, settings));
    }

    public async Task<int> UpdateEcommerceCreditSettingsAsync(int userId, UserSettings settings)
    {
        return await Task.Run(() => _base.UpdateEcommerceCreditSettings(userId, settings));
    }

    /// <summary>
    /// The returned task completes only when the controller's clear call returns. A settings read
    /// started before awaiting it can run at the same time on another pool thread and may see the
    /// old cache.
    /// </summary>
    public async Task ClearUserSettingsCacheAsync(int userId, string settingsName)
    {
        await Task.Run(() => _base.ClearUserSettingsCache(userId, settingsName));
    }

    public async Task<UserPasswordPolicy> GetPasswordPolicyAsync(int userId)
    {
        return await Task.Run(() => _base.GetPasswordPolicy(userId));
    }

    public async Task<bool> IsTwoFactorProviderRequiredAsync(int userId)
    {
        return await Task.Run(() => _base.IsTwoFactorProviderRequired(userId));
    }

    public async Task<int> UpdateUserSettingsIPRestrictionsAsync(int userId, UserSettings settings)
    {
        return await Task.Run(() => _base.UpdateUserSettingsIPRestrictions(userId, settings));
    }

    /// <summary>
    /// The code and IP address are forwarded unchanged. The bool result is the controller's
    /// verdict, and an exception from the controller is rethrown on await.
    /// </summary>
    public async Task<bool> ConfirmAuthOtpAsync(string code, string ipAddress)
    {
        return await Task.Run(() => _base.ConfirmAuthOtp(code, ipAddress));
    }

    public async Task<AuthOtpSetup> GetAuthOtpSetupAsync(int userId)
    {
        return await Task.Run(() => _base.GetAuthOtpSetup(userId));
    }

    /// <summary>
    /// The secret and code are forwarded together to one controller call. Where that call verifies
    /// the code, the bool result reflects it.
    /// </summary>
    public async Task<bool> SetAuthOtpSetupAsync(int userId, string secret, string code)
    {
        return await Task.Run(() => _base.SetAuthOtpSetup(userId, secret, code));
    }

    /// <summary>
    /// Returns no value, so the task reports only completion or an exception from the controller.
    /// </summary>
    public async Task ResetAuthOtpSetupAsync(int userId)
    {
        await Task.Run(() => _base.ResetAuthOtpSetup(userId));
    }

    /// <summary>
    /// Awaits the controller's task directly and then copies the sequence into a new array with
    /// ToArray on the continuation.
    /// </summary>
    public async Task<PeerRoleViewTiny[]> GetPeerRolesForViewListAsync(int userId)
    {
        return (await _base.GetPeerRolesForViewList(userId)).ToArray();
    }

    public async Task<PeerRole[]> GetPeerRolesAsync(int userId)
    {
        return (await Task.Run(() => _base.GetPeerRoles(userId))).ToArray();
    }

    public async Task<PeerRoleTiny[]> GetPeerRolesForPeerFormAsync(int userId)
    {
        return (await Task.Run(() => _base.GetPeerRolesForPeerForm(userId))).ToArray();
    }

    public async Task<PeerRoleTiny[]> GetSystemPeerRolesAsync()
    {
        return (await Task.Run(() => _base.GetSystemPeerRoles())).ToArray();
    }

    /// <summary>
    /// orgItemId defaults to 0. A caller that omits it sends 0 to the controller, and its meaning
    /// is decided there.
    /// </summary>
    public async Task<PeerRoleTiny[]> GetPeerRolesForActiveUserPeerFormAsync(int userId, int orgItemId = 0)
    {
        return (await Task.Run(() => _base.GetPeerRolesForActiveUserPeerForm(userId, orgItemId))).ToArray();
    }

    public async Task<PeerRoleModule[]> GetPeerRoleModulesAsync(int peerRoleId)
    {
        return (await Task.Run(() => _base.GetPeerRoleModules(peerRoleId))).ToArray();
    }

    /// <summary>
    /// The peer-role lookup, add, update, inheritance and delete wrappers that follow await the
    /// controller directly, with no Task.Run.
    /// </summary>
    public async Task<PeerRoleViewTiny> GetPeerRoleAsync(int id, int userId)
    {
        return await _base.GetPeerRole(id, userId);
    }

    public async Task<int> GetPeerRoleUsersAsync(int id)
    {
        return await Task.Run(() => _base.GetPeerRoleUsers(id));
    }

    public async Task<int> AddPeerRoleAsync(PeerRole peerRole)
    {
        return await _base.AddPeerRole(peerRole);
    }

    public async Task UpdatePeerRoleAsync(PeerRole peerRole)
    {
        await _base.UpdatePeerRole(peerRole);
    }

    public async Task SetPeerRoleInheritanceAsync(int peerRoleId, int userId, bool inheritable)
    {
        await _base.SetPeerRoleInheritance(peerRoleId, userId, inheritable);
    }

    public async Task<int> DeletePeerRoleAsync(int id)
    {
        // The int from the controller is returned unchanged, and the wrapper does not inspect it.
        return await _base.DeletePeerRole(id);
    }

    /// <summary>
    /// Both DateTime values are forwarded without conversion, so their Kind and time zone stay as
    /// the caller set them.
    /// </summary>
    public async Task<int> AddPeerInvitationAsync(int userId, string inviteCode, DateTime createdCode, DateTime expiredCode)
    {
        return await Task.Run(() => _base.AddPeerInvitation(userId, inviteCode, createdCode, expiredCode));
    }

    /// <summary>
    /// Differs from DeleteUserInvitationAsync only in the controller method called, and both return
    /// the controller's int unchanged.
    /// </summary>
    public async Task<int> DeletePeerInvitationAsync(int userId)
    {
        return await Task.Run(() => _base.DeletePeerInvitation(userId));
    }

    public async Task<int> DeleteUserInvitationAsync(int userId)
    {
        return await Task.Run(() => _base.DeleteUserInvitation(userId));
    }

    public async Task<PeerInvitationsPaged> GetPeersInvitationsPagedAsync(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        return await Task.Run(() => _base.GetPeersInvitationsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
    }

    /// <summary>
    /// Spans two lines but is the same Task.Run forwarding as the other paged getters, with no
    /// status or role filter.
    /// </summary>
    public async Task<UserForApprovingPaged> GetUsersForApprovingPagedAsync(int userId, string filterColumn, string filterValue, string sortColumn,
        int startRow, int maximumRows)
    {
        return await Task.Run(() =>
            _base.GetUsersForApprovingPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
    }

    /// <summary>
    /// baseUrl is forwarded unchanged. Any link the controller builds from it depends on the exact
    /// string passed.
    /// </summary>
    public async Task UpdatePeerInvitationCreatedCodeAsync(int userId, string baseUrl)
    {
        await Task.Run(() => _base.UpdatePeerInvitationCreatedCode(userId, baseUrl));
    }

    /// <summary>
    /// Only reports the controller's answer. Checking it and then calling ReinvitePeerAsync are two
    /// separate tasks with nothing here tying them together.
    /// </summary>
    public async Task<bool> CanReinvitePeerAsync(int peerId)
    {
        return await Task.Run(() => _base.CanReinvitePeer(peerId));
    }

    public async Task ReinvitePeerAsync(int userId, string baseUrl)
    {
        await Task.Run(() => _base.ReinvitePeer(userId, baseUrl));
    }

    /// <summary>
    /// selfCreatedUser is forwarded as given, and the controller decides how it changes the
    /// reinvite.
    /// </summary>
    public async Task ReInviteUserAsync(int userId, string baseUrl, bool selfCreatedUser)
    {
        await Task.Run(() => _base.ReInviteUser(userId, baseUrl, selfCreatedUser));
    }

    public async Task RejectUserAsync(int userId, string reason)
    {
        await Task.Run(() => _base.RejectUser(userId, reason));
    }

    /// <summary>
    /// The template name is forwarded unchanged. This wrapper and GetDefaultMailTemplateAsync
    /// differ only in the controller method they call.
    /// </summary>
    public async Task<MailTemplateItem> GetMailTemplateAsync(int userId, string name)
    {
        return await Task.Run(() => _base.GetMailTemplate(userId, name));
    }

    public async Task<MailTemplateItem> GetDefaultMailTemplateAsync(int userId, string name)
    {
        return await Task.Run(() => _base.GetDefaultMailTemplate(userId, name));
    }

    public async Task<string[]> GetMailTemplateVariablesAsync(int userId, string name)
    {
        // ToArray runs after the await, so a deferred sequence from the controller is enumerated
        // on the caller's continuation.
        return (await Task.Run(() => _base.GetMailTemplateVariables(userId, name))).ToArray();
    }

    public async Task<int> SetMailTemplateAsync(int userId, MailTemplateItem template)
    {
        return await Task.Run(() => _base.SetMailTemplate(userId, template));
    }

    /// <summary>
    /// Takes one template name, while ResetAllMailTemplatesAsync below takes only the user id. Both
    /// return the controller's int unchanged.
    /// </summary>
    public async Task<int> ResetMailTemplateAsync(int userId, string name)
    {
        return await Task.Run(() => _base.ResetMailTemplate(userId, name));
    }

    public async Task<int> ResetAllMailTemplatesAsync(int userId)
    {
        return await Task.Run(() => _base.ResetAllMailTemplates(userId));
    }

    public async Task<MailTemplateCustomisationStatus[]> GetMailTemplatesCustomisationStatusAsync(int userId)
    {
        return (await Task.Run(() => _base.GetMailTemplatesCustomisationStatus(userId))).ToArray();
    }

    public async Task<string[]> GetProtectedMailTemplatesAsync(int userId, string[] names)
    {
        // The collection expression builds a new collection of whatever type the controller
        // parameter declares from the elements of names. The controller gets that new collection,
        // not the caller's array.
        return (await Task.Run(() => _base.GetProtectedMailTemplates(userId, [.. names]))).ToArray();
    }

    public async Task<DateTime?> GetPeerExpirationPasswordDateAsync(int peerId)
    {
        return await Task.Run(() => _base.GetPeerExpirationPasswordDate(peerId));
    }

    /// <summary>
    /// All five arguments are forwarded unchanged, and the ResultObject is returned as the
    /// controller built it.
    /// </summary>
    public async Task<ResultObject> SendPeerResetNotificationAsync(int peerId, string reason, string contactTo, bool sendAsEmail, string baseUrl)
    {
        return await Task.Run(() => _base.SendPeerResetNotification(peerId, reason, contactTo, sendAsEmail, baseUrl));
    }

    /// <summary>
    /// Looks up by explicit type and userId, while the next method uses only the type and leaves
    /// the user choice to the controller.
    /// </summary>
    public async Task<string> GetExternalLoginIdentityAsync(ExternalLoginType type, int userId)
    {
        return await Task.Run(() => _base.GetExternalLoginIdentity(type, userId));
    }

    public async Task<string> GetCurrentUserExternalLoginIdentityAsync(ExternalLoginType type)
    {
        return await Task.Run(() => _base.GetCurrentUserExternalLoginIdentity(type));
    }

    public async Task AssociateExternalLoginAsync(ExternalLoginType type, int userId, string identity)
    {
        await Task.Run(() => _base.AssociateExternalLogin(type, userId, identity));
    }

    public async Task DissociateExternalLoginAsync(ExternalLoginType type, int userId)
    {
        await Task.Run(() => _base.DissociateExternalLogin(type, userId));
    }

    /// <summary>
    /// Same arguments as DissociateExternalLoginAsync but a different controller method. The
    /// wrapper adds no check of its own.
    /// </summary>
    public async Task DissociateExternalLoginForcedAsync(ExternalLoginType type, int userId)
    {
        await Task.Run(() => _base.DissociateExternalLoginForced(type, userId));
    }

    /// <summary>
    /// The KeyValue array is passed by reference. It should stay unchanged until the task is
    /// awaited, because the controller reads it on a pool thread.
    /// </summary>
    public async Task<ExternalLoginResponse> GetExternalLoginIdentityFromMsGraphAsync(ExternalLoginDest dest, ExternalLoginType type, KeyValue[] args)
    {
        return await Task.Run(() => _base.GetExternalLoginIdentityFromMsGraph(dest, type, args));
    }

    public async Task<int[]> GetExternalLoginUserIdsAsync(int userId)
    {
        return await Task.Run(() => _base.GetExternalLoginUserIds(userId));
    }

    public async Task<bool> PamEligibleIdentitiesExistsAsync(int userId)
    {
        return await Task.Run(() => _base.PamEligibleIdentitiesExists(userId));
    }

    /// <summary>
    /// Both shadow-group getters copy the controller's sequence into a new array after the await.
    /// </summary>
    public async Task<UserPAMShadowGroup[]> GetUserPAMShadowGroupAsync(int userId)
    {
        return (await Task.Run(() => _base.GetUserPAMShadowGroup(userId))).ToArray();
    }

    public async Task<UserPAMShadowGroup[]> GetCurrentUserPAMShadowGroupAsync()
    {
        return (await Task.Run(() => _base.GetCurrentUserPAMShadowGroup())).ToArray();
    }

    /// <summary>
    /// No ToArray is applied here, so the array the controller returns reaches the caller as the
    /// same instance.
    /// </summary>
    public async Task<UserPimEligibleRole[]> GetUserPimEligibleRolesAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserPimEligibleRoles(userId));
    }

    public async Task<UserPimEligibleGroup[]> GetUserPimEligibleGroupsAsync(int userId)
    {
        return await Task.Run(() => _base.GetUserPimEligibleGroups(userId));
    }

    public async Task UpdateUserPAMShadowGroupsAsync(int userId, int[] pamShadowGroupsIds)
    {
        // Here the ToList conversion sits inside the lambda, so it runs on the pool thread. A null
        // pamShadowGroupsIds makes ToList throw there, and the exception surfaces when the
        // returned task is awaited.
        await Task.Run(() => _base.UpdateUserPAMShadowGroups(userId, pamShadowGroupsIds.ToList()));
    }

    /// <summary>
    /// Takes no arguments, so which session ends is decided by the controller from its own state.
    /// </summary>
    public async Task LogoutAsync()
    {
        await Task.Run(() => _base.Logout());
    }

    public async Task<TwoFactorProvider[]> GetTwoFactorProvidersAsync()
    {
        return (await Task.Run(() => _base.GetTwoFactorProviders())).ToArray();
    }

    public async Task<string> GetBrandingPoweredByAsync()
    {
        return await Task.Run(() => _base.GetBrandingPoweredBy());
    }

    /// <summary>
    /// Pages by pageSize and pageIndex, unlike the startRow and maximumRows used elsewhere. The
    /// values go to the controller unchanged.
    /// </summary>
    public async Task<PagedData<NotificationGroupInfo>> GetNotificationGroupsAsync(int userId, string filterValue, string orderBy, int pageSize, int pageIndex)
    {
        return await _base.GetNotificationGroups(userId, filterValue, orderBy, pageSize, pageIndex);
    }

    public async Task<PagedData<NotificationGroupInfo>> GetNotificationGroupsForSendingAsync(int userId, string filterValue, string orderBy, int pageSize, int pageIndex)
    {
        return await _base.GetNotificationGroupsForSending(userId, filterValue, orderBy, pageSize, pageIndex);
    }

    /// <summary>
    /// The group object is forwarded by reference, and the int result is the controller's value.
    /// </summary>
    public async Task<int> AddNotificationGroupAsync(NotificationGroupInfo group)
    {
        return await _base.AddNotificationGroup(group);
    }

    public async Task UpdateNotificationGroupAsync(NotificationGroupInfo group)
    {
        await _base.UpdateNotificationGroup(group);
    }

    public async Task DeleteNotificationGroupAsync(int groupId)
    {
        await _base.DeleteNotificationGroup(groupId);
    }

    public async Task<NotificationGroupInfo> GetNotificationGroupAsync(int groupId)
    {
        return await _base.GetNotificationGroup(groupId);
    }

    /// <summary>
    /// Awaits the controller directly, then copies the result into a new array. A null result would
    /// make ToArray throw ArgumentNullException.
    /// </summary>
    public async Task<ExchangeAccount[]> GetEmployeesIncludedInEmployeeReportFromPartnerOrgAsync()
    {
        return (await _base.GetEmployeesIncludedInEmployeeReportFromPartnerOrg()).ToArray();
    }

    public async Task<DeletedPeer[]> GetDeletedPeersAsync()
    {
        return (await _base.GetDeletedPeers()).ToArray();
    }

    /// <summary>
    /// Both ids are forwarded unchanged. The generated name comes entirely from the controller.
    /// </summary>
    public async Task<string> GeneratePeerUsernameForOrgUserAsync(int accountId, int orgItemId)
    {
        return await _base.GeneratePeerUsernameForOrgUser(accountId, orgItemId);
    }

    /// <summary>
    /// The security-compliance wrappers from here to the end all await the controller directly,
    /// with no Task.Run.
    /// </summary>
    public async Task<PagedData<SecurityComplianceDataColumn>> GetSecurityComplianceDataColumnsAsync(DataQueryOptions queryOptions)
    {
        return await _base.GetSecurityComplianceDataColumns(queryOptions);
    }

    public async Task<SecurityComplianceDataColumn> GetSecurityComplianceDataColumnAsync(int id)
    {
        return await _base.GetSecurityComplianceDataColumn(id);
    }

    public async Task UpdateSecurityComplianceDataColumnAsync(SecurityComplianceDataColumn column)
    {
        await _base.UpdateSecurityComplianceDataColumn(column);
    }

    public async Task<SecurityComplianceDataColumnValueSnapshot[]> GetSecurityComplianceDataColumnValuesSnapshotAsync(int itemId)
    {
        return await _base.GetSecurityComplianceDataColumnValuesSnapshot(itemId);
    }

    /// <summary>
    /// Null columnId, from or to are forwarded as null, and any resulting widening of the query is
    /// decided by the controller.
    /// </summary>
    public async Task<PagedData<SecurityComplianceHistoryEntry>> GetSecurityComplianceHistoryAsync(int itemId, int? columnId, DateTime? from, DateTime? to, int startRow, int maximumRows)
    {
        return await _base.GetSecurityComplianceHistory(itemId, columnId, from, to, startRow, maximumRows);
    }

    /// <summary>
    /// Both arrays are passed by reference without copying, and empty or null arrays reach the
    /// controller unchanged.
    /// </summary>
    public async Task<SecurityComplianceFacet[]> GetSecurityComplianceFacetsAsync(int[] orgItemIds, int[] columnIds)
    {
        return await _base.GetSecurityComplianceFacets(orgItemIds, columnIds);
    }

    public async Task<SecurityComplianceOrgSnapshot[]> GetSecurityComplianceSnapshotsByOrgsAsync(int[] orgItemIds)
    {
        return await _base.GetSecurityComplianceSnapshotsByOrgs(orgItemIds);
    }

    /// <summary>
    /// valueEquals and valueLike are both forwarded. How they combine when both are set is decided
    /// by the controller.
    /// </summary>
    public async Task<SecurityComplianceOrgSnapshot[]> GetOrgsBySecurityComplianceAsync(int columnId, string valueEquals, string valueLike, int[] orgItemIds)
    {
        return await _base.GetOrgsBySecurityCompliance(columnId, valueEquals, valueLike, orgItemIds);
    }

    public async Task<SecurityComplianceDataColumnValue> GetSecurityComplianceDataColumnValueAsync(int itemId, int columnId)
    {
        return await _base.GetSecurityComplianceDataColumnValue(itemId, columnId);
    }

    /// <summary>
    /// Returns the controller's array without ToArray, so the caller gets the same instance.
    /// </summary>
    public async Task<SecurityComplianceDataColumn[]> GetAllSecurityComplianceDataColumnsAsync()
    {
        return await _base.GetAllSecurityComplianceDataColumns();
    }
}
