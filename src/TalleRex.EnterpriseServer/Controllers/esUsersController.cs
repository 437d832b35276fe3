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
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Users;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esUsers: passes each call on to the service that does the work, with the arguments as given.
/// </summary>
public class esUsersController
{
    private readonly IUserController _userController;
    private readonly IAuthController _authController;
    private readonly IAuthOtpService _authOtpService;
    private readonly IDbContextFactory _dbContextFactory;
    private readonly ISystemController _systemController;
    private readonly SecurityContext _securityContext;

    public esUsersController(IUserController userController, IAuthController authController, IAuthOtpService authOtpService, IDbContextFactory dbContextFactory, ISystemController systemController, SecurityContext securityContext)
    {
        _userController = userController;
        _authController = authController;
        _authOtpService = authOtpService;
        _dbContextFactory = dbContextFactory;
        _systemController = systemController;
        _securityContext = securityContext;
    }

    public bool HasAccessToUser(int userId) => _userController.HasAccessToUser(userId);

    public UserInfo GetUserById(int userId) => _userController.GetUserById(userId);

    public TinyUser GetTinyUser(int userId) => _userController.GetTinyUser(userId);

    public UserRole? GetUserRoleById(int userId) => _userController.GetUserRoleById(userId);

    public string GetUserCompany(int userId) => _userController.GetUserCompany(userId);

    public string GetUserImage(int userId) => _userController.GetUserImage(userId);

    public string GetCurrentUserImage() => _userController.GetCurrentUserImage();

    public UserInfo GetUserPeerById(int userId) => _userController.GetUserPeerById(userId);

    public UserInfo GetCurrentLoggedPeer() => _userController.GetCurrentLoggedPeer();

    public UserSettings GetCurrentUserBrandingPolicy() => _userController.GetCurrentUserBrandingPolicy();

    public UserSettings GetPeerPolicy(int userId) => _userController.GetPeerPolicy(userId);

    public bool IsPolicyEnabled(int userId, string policyName, string policyEnabledName) => _userController.IsPolicyEnabled(userId, policyName, policyEnabledName);

    public UserInfo GetCurrentLoggedEffectiveUser() => _userController.GetCurrentLoggedEffectiveUser();

    public UserInfo GetUserByUsername(string username) => _userController.GetUserByUsername(username);

    public List<UserInfo> GetUsers(int ownerId, bool recursive, bool includeChildCustomers) => _userController.GetUsers(ownerId, recursive, includeChildCustomers);

    public List<UserInfo> GetUsersWithPeers(int ownerId, bool recursive, bool includePeers) => _userController.GetUsersWithPeers(ownerId, recursive, includePeers);

    public int GetUsersCount(int userId, UserRole userRole) => _userController.GetUsersCount(userId, userRole);

    public int GetPeersCount(int userId) => _userController.GetPeersCount(userId);

    public DataSet GetUsersPaged(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows) => _userController.GetUsersPaged(userId, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows);

    public DataSet GetUsersPagedRecursive(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows) => _userController.GetUsersPagedRecursive(userId, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows);

    public DataSet GetUsersSummary(int userId) => _userController.GetUsersSummary(userId);

    public DataSet GetRawUserPeers(int userId) => _userController.GetRawUserPeers(userId);

    public List<UserInfo> GetUserPeers(int userId) => _userController.GetUserPeers(userId);

    public UserPeerLocationsInfo GetUserPeerLocations(int userId) => _userController.GetUserPeerLocations(userId);

    public List<TinyUser> GetUserParents(int userId) => _userController.GetUserParents(userId);

    public DataSet GetResellers() => _userController.GetResellers();

    public int AddUser(int ownerId, UserInfo user, bool sendLetter, string password) => _userController.AddUser(ownerId, user, sendLetter, password);

    public int AddPeer(int ownerId, UserInfo user, bool sendLetter, string password) => _userController.AddPeer(ownerId, user, sendLetter, password);

    public int AddUserPeer(int ownerId, UserInfo user, bool sendLetter, string password, string baseUrl) => _userController.AddUserPeer(ownerId, user, sendLetter, password, baseUrl);

    public void RemoveNeedApprovingForUser(int userId) => _userController.RemoveNeedApprovingForUser(userId);

    public void BindPeerToUser(int userId, int? peerId) => _userController.BindPeerToUser(userId, peerId);

    public int[] GetPeerOrgUserIds(int userId) => _userController.GetPeerOrgUserIds(userId);

    public int? GetLinkedPeerIdByOrgUserAccountId(int accountId) => _userController.GetLinkedPeerIdByOrgUserAccountId(accountId);

    public ExchangeAccount GetLinkedOrgUserByPeerId(int peerId) => _userController.GetLinkedOrgUserByPeerId(peerId);

    public int UpdateUserTask(string taskId, UserInfo user, bool withPamGroups) => _userController.UpdateUserTask(taskId, user, withPamGroups);

    public int UpdateUserPeerTask(string taskId, UserInfo user, bool withPamGroups) => _userController.UpdateUserPeerTask(taskId, user, withPamGroups);

    public int MoveUser(int userId, int newOwnerId) => _userController.MoveUser(userId, newOwnerId);

    public int SetUserPeerLocations(int userId, UserPeerLocationsInfo info) => _userController.SetUserPeerLocations(userId, info);

    public int UpdateUserAsync(UserInfo user, bool withPamGroups) => _userController.UpdateUserAsync(user, withPamGroups);

    public void CleanUserTwoFactorToken(int userId) => _userController.CleanUserTwoFactorToken(userId);

    public int DeleteUser(int userId, int[] organizationIdsForLeaveO365Users, int[] organizationsIdsForRemovePartnerRelationship) => _userController.DeleteUser(userId, organizationIdsForLeaveO365Users, organizationsIdsForRemovePartnerRelationship);

    public int ChangeUserPassword(int userId, string password) => _userController.ChangeUserPassword(userId, password);

    public AiApiKeyMetadata GetAiApiKeyMetadata(int userId) => _userController.GetAiApiKeyMetadata(userId);

    public string GenerateAiApiKey(int userId, DateTime? validTo) => _userController.GenerateAiApiKey(userId, validTo);

    public void RevokeAiApiKey(int userId) => _userController.RevokeAiApiKey(userId);

    public int ChangeUserStatus(int userId, UserStatus status) => _userController.ChangeUserStatus(userId, status);

    public int RunChangeUserStatusTask(int userId, UserStatus status) => _userController.RunChangeUserStatusTask(userId, status);

    public bool IsUserStatusChangeTaskScheduled(int userId) => _userController.IsUserStatusChangeTaskScheduled(userId);

    public int GetDaysAfterWhichNotify(int userId) => _userController.GetDaysAfterWhichNotify(userId);

    public UserSettings GetUserSettingsNotInherited(bool isPeer, int userId, string settingsName) => _userController.GetUserSettingsNotInherited(isPeer, userId, settingsName);

    public UserSettings GetUserSettings(int userId, string settingsName) => _userController.GetUserSettings(userId, settingsName);

    public Task<string> TestStoredAiReportingBlobConnection(int userId, string containerName) => _userController.TestStoredAiReportingBlobConnection(userId, containerName);

    public UserSettings GetAdminUserAutomationIntegrationPolicy() => _userController.GetAdminUserAutomationIntegrationPolicy();

    public UserSettings GetAdminExchangePolicy() => _userController.GetAdminExchangePolicy();

    public PublicGlobalConnectWisePolicy GetAdminConnectWisePolicy() => _userController.GetAdminConnectWisePolicy();

    public UserSettings GetAdminGlobalExchangeOnlineSecurityPolicy() => _userController.GetAdminGlobalExchangeOnlineSecurityPolicy();

    public UserSettings GetAdminSecurityCompliancePolicy() => _userController.GetAdminSecurityCompliancePolicy();

    public UserSettings GetAdminAzureBackupReportPolicy() => _userController.GetAdminAzureBackupReportPolicy();

    public UserSettings GetAuthorizerOwnerPolicy() => _userController.GetAuthorizerOwnerPolicy();

    public Task<bool> HidePoliciesMenuForResellers() => _userController.HidePoliciesMenuForResellers();

    public Task<bool> IsHostingPlansHiddenForResellers() => _userController.IsHostingPlansHiddenForResellers();

    public Task<bool> IsPeerRolesHiddenForResellers() => _userController.IsPeerRolesHiddenForResellers();

    public Task<bool> IsHostingAddOnsHiddenForResellers() => _userController.IsHostingAddOnsHiddenForResellers();

    public Task<bool> IsSpaceAddOnsQuotaOverrideHiddenForResellers() => _userController.IsSpaceAddOnsQuotaOverrideHiddenForResellers();

    public Task<bool> IsListChildCustomersInParentCustomerLists() => _userController.IsListChildCustomersInParentCustomerLists();

    public Task<bool> IsMsSqlWebsiteApplicationPoolUsersEnabled() => _userController.IsMsSqlWebsiteApplicationPoolUsersEnabled();

    public UserSettings GetUserHostSettings(int userId, string settingsName) => _userController.GetUserHostSettings(userId, settingsName);

    public int UpdateUserSettings(int userId, UserSettings settings) => _userController.UpdateUserSettings(userId, settings);

    public int UpdateUserAccountPolicySettings(int userId, UserSettings settings) => _userController.UpdateUserAccountPolicySettings(userId, settings);

    public int UpdateAssetTypesSettings(int userId, UserSettings settings) => _userController.UpdateAssetTypesSettings(userId, settings);

    public int UpdateEcommerceCreditSettings(int userId, UserSettings settings) => _userController.UpdateEcommerceCreditSettings(userId, settings);

    public void ClearUserSettingsCache(int userId, string settingsName) => _userController.ClearUserSettingsCache(userId, settingsName);

    public UserPasswordPolicy GetPasswordPolicy(int userId) => _userController.GetPasswordPolicy(userId);

    public bool IsTwoFactorProviderRequired(int userId) => _userController.IsTwoFactorProviderRequired(userId);

    public int UpdateUserSettingsIPRestrictions(int userId, UserSettings settings) => _userController.UpdateUserSettingsIPRestrictions(userId, settings);

    public bool ConfirmAuthOtp(string code, string ipAddress) => _authOtpService.ConfirmAuthOtp(code, ipAddress);

    public AuthOtpSetup GetAuthOtpSetup(int userId) => _authOtpService.GetAuthOtpSetup(userId);

    public bool SetAuthOtpSetup(int userId, string secret, string code) => _authOtpService.SetAuthOtpSetup(userId, secret, code);

    public void ResetAuthOtpSetup(int userId) => _authOtpService.ResetAuthOtpSetup(userId);

    public Task<List<PeerRoleViewTiny>> GetPeerRolesForViewList(int userId) => _userController.GetPeerRolesForViewList(userId);

    public List<PeerRole> GetPeerRoles(int userId) => _userController.GetPeerRoles(userId);

    public List<PeerRoleTiny> GetPeerRolesForPeerForm(int userId) => _userController.GetPeerRolesForPeerForm(userId);

    public List<PeerRoleTiny> GetSystemPeerRoles() => _userController.GetSystemPeerRoles();

    public List<PeerRoleTiny> GetPeerRolesForActiveUserPeerForm(int userId, int orgItemId) => _userController.GetPeerRolesForActiveUserPeerForm(userId, orgItemId);

    public List<PeerRoleModule> GetPeerRoleModules(int peerRoleId) => _userController.GetPeerRoleModules(peerRoleId);

    public Task<PeerRoleViewTiny> GetPeerRole(int id, int userId) => _userController.GetPeerRole(id, userId);

    public int GetPeerRoleUsers(int id) => _userController.GetPeerRoleUsers(id);

    public Task<int> AddPeerRole(PeerRole peerRole) => _userController.AddPeerRole(peerRole);

    public Task UpdatePeerRole(PeerRole peerRole) => _userController.UpdatePeerRole(peerRole);

    public Task SetPeerRoleInheritance(int peerRoleId, int userId, bool inheritable) => _userController.SetPeerRoleInheritance(peerRoleId, userId, inheritable);

    public Task<int> DeletePeerRole(int id) => _userController.DeletePeerRole(id);

    public int AddPeerInvitation(int userId, string inviteCode, DateTime createdCode, DateTime expiredCode) => _userController.AddPeerInvitation(userId, inviteCode, createdCode, expiredCode);

    public int DeletePeerInvitation(int userId) => _userController.DeletePeerInvitation(userId);

    public int DeleteUserInvitation(int userId) => _userController.DeleteUserInvitation(userId);

    public PeerInvitationsPaged GetPeersInvitationsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _userController.GetPeersInvitationsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public UserForApprovingPaged GetUsersForApprovingPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _userController.GetUsersForApprovingPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public void UpdatePeerInvitationCreatedCode(int userId, string baseUrl) => _userController.UpdatePeerInvitationCreatedCode(userId, baseUrl);

    public bool CanReinvitePeer(int peerId) => _userController.CanReinvitePeer(peerId);

    public void ReinvitePeer(int userId, string baseUrl) => _userController.ReinvitePeer(userId, baseUrl);

    public void ReInviteUser(int userId, string baseUrl, bool selfCreatedUser) => _userController.ReInviteUser(userId, baseUrl, selfCreatedUser);

    public void RejectUser(int userId, string reason) => _userController.RejectUser(userId, reason);

    public MailTemplateItem GetMailTemplate(int userId, string name) => _userController.GetMailTemplate(userId, name);

    public MailTemplateItem GetDefaultMailTemplate(int userId, string name) => _userController.GetDefaultMailTemplate(userId, name);

    public List<string> GetMailTemplateVariables(int userId, string name) => _userController.GetMailTemplateVariables(userId, name);

    public int SetMailTemplate(int userId, MailTemplateItem template) => _userController.SetMailTemplate(userId, template);

    public int ResetMailTemplate(int userId, string name) => _userController.ResetMailTemplate(userId, name);

    public int ResetAllMailTemplates(int userId) => _userController.ResetAllMailTemplates(userId);

    public List<MailTemplateCustomisationStatus> GetMailTemplatesCustomisationStatus(int userId) => _userController.GetMailTemplatesCustomisationStatus(userId);

    public List<string> GetProtectedMailTemplates(int userId, List<string> names) => _userController.GetProtectedMailTemplates(userId, names);

    public DateTime? GetPeerExpirationPasswordDate(int peerId) => _userController.GetPeerExpirationPasswordDate(peerId);

    public ResultObject SendPeerResetNotification(int peerId, string reason, string contactTo, bool sendAsEmail, string baseUrl) => _userController.SendPeerResetNotification(peerId, reason, contactTo, sendAsEmail, baseUrl);

    public string GetExternalLoginIdentity(ExternalLoginType type, int userId) => _userController.GetExternalLoginIdentity(type, userId);

    public string GetCurrentUserExternalLoginIdentity(ExternalLoginType type) => _userController.GetCurrentUserExternalLoginIdentity(type);

    public void AssociateExternalLogin(ExternalLoginType type, int userId, string identity) => _userController.AssociateExternalLogin(type, userId, identity);

    public void DissociateExternalLogin(ExternalLoginType type, int userId) => _userController.DissociateExternalLogin(type, userId);

    public void DissociateExternalLoginForced(ExternalLoginType type, int userId) => _userController.DissociateExternalLoginForced(type, userId);

    public ExternalLoginResponse GetExternalLoginIdentityFromMsGraph(ExternalLoginDest dest, ExternalLoginType type, KeyValue[] args) => _userController.GetExternalLoginIdentityFromMsGraph(dest, type, args);

    public int[] GetExternalLoginUserIds(int userId) => _userController.GetExternalLoginUserIds(userId);

    public bool PamEligibleIdentitiesExists(int userId) => _userController.PamEligibleIdentitiesExists(userId);

    public List<UserPAMShadowGroup> GetUserPAMShadowGroup(int userId) => _userController.GetUserPAMShadowGroup(userId);

    public List<UserPAMShadowGroup> GetCurrentUserPAMShadowGroup() => _userController.GetCurrentUserPAMShadowGroup();

    public UserPimEligibleRole[] GetUserPimEligibleRoles(int userId) => _userController.GetUserPimEligibleRoles(userId);

    public UserPimEligibleGroup[] GetUserPimEligibleGroups(int userId) => _userController.GetUserPimEligibleGroups(userId);

    public void UpdateUserPAMShadowGroups(int userId, List<int> pamShadowGroupsIds) => _userController.UpdateUserPAMShadowGroups(userId, pamShadowGroupsIds);

    public void Logout() => _userController.Logout();

    public List<TwoFactorProvider> GetTwoFactorProviders() => _userController.GetTwoFactorProviders();

    public string GetBrandingPoweredBy() => _userController.GetBrandingPoweredBy();

    public Task<PagedData<NotificationGroupInfo>> GetNotificationGroups(int userId, string filterValue, string orderBy, int pageSize, int pageIndex) => _userController.GetNotificationGroups(userId, filterValue, orderBy, pageSize, pageIndex);

    public Task<PagedData<NotificationGroupInfo>> GetNotificationGroupsForSending(int userId, string filterValue, string orderBy, int pageSize, int pageIndex) => _userController.GetNotificationGroupsForSending(userId, filterValue, orderBy, pageSize, pageIndex);

    public Task<int> AddNotificationGroup(NotificationGroupInfo group) => _userController.AddNotificationGroup(group);

    public Task UpdateNotificationGroup(NotificationGroupInfo group) => _userController.UpdateNotificationGroup(group);

    public Task DeleteNotificationGroup(int groupId) => _userController.DeleteNotificationGroup(groupId);

    public Task<NotificationGroupInfo> GetNotificationGroup(int groupId) => _userController.GetNotificationGroup(groupId);

    public Task<List<ExchangeAccount>> GetEmployeesIncludedInEmployeeReportFromPartnerOrg() => _userController.GetEmployeesIncludedInEmployeeReportFromPartnerOrg();

    public Task<List<DeletedPeer>> GetDeletedPeers() => _userController.GetDeletedPeers();

    public Task<string> GeneratePeerUsernameForOrgUser(int accountId, int orgItemId) => _userController.GeneratePeerUsernameForOrgUser(accountId, orgItemId);

    public Task<PagedData<SecurityComplianceDataColumn>> GetSecurityComplianceDataColumns(DataQueryOptions queryOptions) => _userController.GetSecurityComplianceDataColumns(queryOptions);

    public Task<SecurityComplianceDataColumn> GetSecurityComplianceDataColumn(int id) => _userController.GetSecurityComplianceDataColumn(id);

    public Task UpdateSecurityComplianceDataColumn(SecurityComplianceDataColumn column) => _userController.UpdateSecurityComplianceDataColumn(column);

    public Task<SecurityComplianceDataColumnValueSnapshot[]> GetSecurityComplianceDataColumnValuesSnapshot(int itemId) => _userController.GetSecurityComplianceDataColumnValuesSnapshot(itemId);

    public Task<PagedData<SecurityComplianceHistoryEntry>> GetSecurityComplianceHistory(int itemId, int? columnId, DateTime? from, DateTime? to, int startRow, int maximumRows) => _userController.GetSecurityComplianceHistory(itemId, columnId, from, to, startRow, maximumRows);

    public Task<SecurityComplianceFacet[]> GetSecurityComplianceFacets(int[] orgItemIds, int[] columnIds) => _userController.GetSecurityComplianceFacets(orgItemIds, columnIds);

    public Task<SecurityComplianceOrgSnapshot[]> GetSecurityComplianceSnapshotsByOrgs(int[] orgItemIds) => _userController.GetSecurityComplianceSnapshotsByOrgs(orgItemIds);

    public Task<SecurityComplianceOrgSnapshot[]> GetOrgsBySecurityCompliance(int columnId, string valueEquals, string valueLike, int[] orgItemIds) => _userController.GetOrgsBySecurityCompliance(columnId, valueEquals, valueLike, orgItemIds);

    public Task<SecurityComplianceDataColumnValue> GetSecurityComplianceDataColumnValue(int itemId, int columnId) => _userController.GetSecurityComplianceDataColumnValue(itemId, columnId);

    public Task<SecurityComplianceDataColumn[]> GetAllSecurityComplianceDataColumns() => _userController.GetAllSecurityComplianceDataColumns();
}
