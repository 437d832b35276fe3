using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.OS;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Google;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.Managers;
using TalleRex.EnterpriseServer.Code.Providers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles;
using TalleRex.Base.Defer;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esOrganizations: passes each call on to the service that does the work, with the arguments as given.
    /// </summary>
    public class esOrganizationsController
    {
        private readonly SecurityContext _securityContext;
        private readonly IOrganizationController _organizationController;
        private readonly Defer<IBackgroundController> _backgroundController;
        private readonly IGoogleController _googleController;
        private readonly ILocationsReportService _locationsReportService;
        private readonly IOrgUsersAuthOtpService _authOtpService;
        private readonly ISystemController _systemController;
        private readonly IUserRolesController _userRolesController;

        public esOrganizationsController(SecurityContext securityContext, IOrganizationController organizationController, Defer<IBackgroundController> backgroundController, IGoogleController googleController, ILocationsReportService locationsReportService, IOrgUsersAuthOtpService authOtpService, ISystemController systemController, IUserRolesController userRolesController)
        {
            _securityContext = securityContext;
            _organizationController = organizationController;
            _backgroundController = backgroundController;
            _googleController = googleController;
            _locationsReportService = locationsReportService;
            _authOtpService = authOtpService;
            _systemController = systemController;
            _userRolesController = userRolesController;
        }

        public Organization[] GetAllOrganizations()
        {
            return _organizationController.GetAllOrganizations();
        }

        public Organization[] GetAllOrganizationsByUserId(int userId)
        {
            return _organizationController.GetAllOrganizationsByUserId(userId);
        }

        public int SetCreateNewUserTask(CreateUserTaskExecuteDataModel data)
        {
            return _organizationController.SetCreateNewUserTask(data);
        }

        public void SetupRemoteAdMapping(int? createInRemoteAdDeviceId, int itemId, int accountId, string passwordString, List<RemoteAdUser> newRemoteAdMappedUsers, bool isRemoteAdAllowed)
        {
            _organizationController.SetupRemoteAdMapping(createInRemoteAdDeviceId, itemId, accountId, passwordString, newRemoteAdMappedUsers, isRemoteAdAllowed);
        }

        public int SetUserExternalEmail(int itemId, int accountId, string externalEmail)
        {
            return _organizationController.SetUserExternalEmail(itemId, accountId, externalEmail);
        }

        public ExchangeAccountType GetExchangeAccountTypeByEmail(int itemId, string emailAddress)
        {
            return _organizationController.GetExchangeAccountTypeByEmail(itemId, emailAddress);
        }

        public OrganizationUser GetAccountByEmail(string email)
        {
            return _organizationController.GetAccountByEmail(email);
        }

        public OrganizationUser GetAccountById(int id)
        {
            return _organizationController.GetAccountById(id);
        }

        public bool CheckIfUserIsPAMAuthorizer(int customerId, int userId)
        {
            return _organizationController.CheckIfUserIsPAMAuthorizer(customerId, userId);
        }

        public CreatePamRequestResult CreatePrivilegedAccessManagementRequest(CreatePAMRequestData requestData)
        {
            return _organizationController.CreatePrivilegedAccessManagementRequest(requestData);
        }

        public PrivilegedAccessManagementRequestData GetPrivilegedAccessManagementRequestData(Guid accessToken)
        {
            return _organizationController.GetPrivilegedAccessManagementRequestData(accessToken);
        }

        public PrivilegedAccessManagementUserData GetPrivilegedAccessManagementUserData(int accessUserId)
        {
            return _organizationController.GetPrivilegedAccessManagementUserData(accessUserId);
        }

        public PamResponseData GetPamResponseData()
        {
            return _organizationController.GetPamResponseData();
        }

        public int EvaluateUserPermissionsToPAM(Guid accessToken, bool isApproved, string comment, int updatedBy, int timeToLeave, string ipAddress)
        {
            return _organizationController.EvaluateUserPermissionsToPAM(accessToken, isApproved, comment, updatedBy, timeToLeave, ipAddress);
        }

        public int RemoveUserPermissionsToPAM(int accessUserId, int groupId, int updatedBy)
        {
            return _organizationController.RemoveUserPermissionsToPAM(accessUserId, groupId, updatedBy);
        }

        public int RevokePamAccess(Guid accessToken, int revokedBy)
        {
            return _organizationController.RevokePamAccess(accessToken, revokedBy);
        }

        public void SetPamCurrentAccessStatusRevoked(int requestId, int updatedBy)
        {
            _organizationController.SetPamCurrentAccessStatusRevoked(requestId, updatedBy);
        }

        public EntraAccessAssignmentRemovingType RemoveUserEntraAccessAssignment(int accessUserId, string accessItemId, int pamRequestId, int updatedBy, PimAccessItemType accessItemType)
        {
            return _organizationController.RemoveUserEntraAccessAssignment(accessUserId, accessItemId, pamRequestId, updatedBy, accessItemType);
        }

        public int SendPrivilegedAccessCreationConfirmEmail(Guid accessTokenGuid, int userId)
        {
            return _organizationController.SendPrivilegedAccessCreationConfirmEmail(accessTokenGuid, userId);
        }

        public int SendPrivilegedAccessCreationConfirmSms(Guid accessTokenGuid, int userId)
        {
            return _organizationController.SendPrivilegedAccessCreationConfirmSms(accessTokenGuid, userId);
        }

        public bool CheckPhoneNumberIsInUse(int itemId, string phoneNumber, string userSamAccountName = null)
        {
            return _organizationController.CheckPhoneNumberIsInUse(itemId, phoneNumber, userSamAccountName);
        }

        public void DeletePasswordresetAccessToken(int itemId, System.Guid accessToken)
        {
            _organizationController.DeletePasswordresetAccessToken(itemId, accessToken);
        }

        public void SetAccessTokenResponse(int itemId, System.Guid accessToken, string response)
        {
            _organizationController.SetAccessTokenResponse(itemId, accessToken, response);
        }

        public AccessToken GetPasswordresetAccessToken(int itemId, System.Guid token)
        {
            return _organizationController.GetPasswordresetAccessToken(itemId, token);
        }

        public int UpdateOrganizationGeneralSettings(int itemId, OrganizationGeneralSettings settings)
        {
            return _organizationController.UpdateOrganizationGeneralSettings(itemId, settings);
        }

        public OrganizationGeneralSettings GetOrganizationGeneralSettings(int itemId)
        {
            return _organizationController.GetOrganizationGeneralSettings(itemId);
        }

        public string GetMigrationSourceOrganizationName(int destinationOrgItemId)
        {
            return _organizationController.GetMigrationSourceOrganizationName(destinationOrgItemId);
        }

        public void UpdateOrganizationO365Settings(int itemId, OrganizationO365Settings settings)
        {
            _organizationController.UpdateOrganizationO365Settings(itemId, settings);
        }

        public OrganizationO365Settings GetOrganizationO365Settings(int itemId)
        {
            return _organizationController.GetOrganizationO365Settings(itemId);
        }

        public OrganizationO365Settings GetOrganizationO365SettingsWithoutCache(int itemId)
        {
            return _organizationController.GetOrganizationO365SettingsWithoutCache(itemId);
        }

        public Guid? GetOrganizationO365TenantId(int itemId)
        {
            return _organizationController.GetOrganizationO365TenantId(itemId);
        }

        public OrganizationO365TenantInfo GetOrganizationO365TenantInfo(int itemId)
        {
            return _organizationController.GetOrganizationO365TenantInfo(itemId);
        }

        public void UpdateOrganizationPasswordSettings(int itemId, OrganizationPasswordSettings settings)
        {
            _organizationController.UpdateOrganizationPasswordSettings(itemId, settings);
        }

        public Task<int[]> GetOrganizationAccountsBySignatureId(int orgItemId, int signatureId)
        {
            return _organizationController.GetOrganizationAccountsBySignatureId(orgItemId, signatureId);
        }

        public Task UpdateEmailSignatureAccounts(int orgItemId, int signatureId, int[] accountIds)
        {
            return _organizationController.UpdateEmailSignatureAccounts(orgItemId, signatureId, accountIds);
        }

        public Task<EmailSignatureGroupAccount[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId)
        {
            return _organizationController.GetEmailSignatureGroupAccounts(orgItemId, signatureId);
        }

        public Task<int[]> GetOrganizationAccountsByDisclaimerId(int orgItemId, int disclaimerId)
        {
            return _organizationController.GetOrganizationAccountsByDisclaimerId(orgItemId, disclaimerId);
        }

        public Task<int[]> GetOrganizationAccountsWithDisclaimer(int orgItemId)
        {
            return _organizationController.GetOrganizationAccountsWithDisclaimer(orgItemId);
        }

        public void SetUserNoteLogging(int orgItemId, int accountId, int noteId, ObjectAuditLogActionType actionType, string initialContent)
        {
            _organizationController.SetUserNoteLogging(orgItemId, accountId, noteId, actionType, initialContent);
        }

        public SystemSettings GetWebDavSystemSettings()
        {
            return _organizationController.GetWebDavSystemSettings();
        }

        public string[] RepairOrganizationsPasswordSettings()
        {
            return _organizationController.RepairOrganizationsPasswordSettings();
        }

        public OrganizationPasswordSettings GetOrganizationPasswordSettings(int itemId)
        {
            return _organizationController.GetOrganizationPasswordSettings(itemId);
        }

        public bool CheckOrgIdExists(string orgId)
        {
            return _organizationController.CheckOrgIdExists(orgId);
        }

        public int CreateOrganization(int packageId, string organizationID, string organizationName, string domainName, int? orgServiceLevelId)
        {
            return _organizationController.CreateOrganization(packageId, organizationID, organizationName, domainName, orgServiceLevelId);
        }

        public DataSet GetRawOrganizationsPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _organizationController.GetRawOrganizationsPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public List<Organization> GetOrganizations(int packageId, bool recursive)
        {
            return _organizationController.GetOrganizations(packageId, recursive);
        }

        public List<Organization> GetOrganizationsDevices()
        {
            return _organizationController.GetOrganizationsDevices();
        }

        public List<Organization> GetCloudFoldersOrganizationsByUserId(int userId)
        {
            return _organizationController.GetCloudFoldersOrganizationsByUserId(userId);
        }

        public List<Organization> GetCloudFoldersOrganizationsByUsers(List<UserInfo> users)
        {
            return _organizationController.GetCloudFoldersOrganizationsByUsers(users);
        }

        public Organization GetOrganizationById(string organizationId)
        {
            return _organizationController.GetOrganizationById(organizationId);
        }

        public UserSummaryLetter GetOrganizationUserSummuryLetter(int itemId, int accountId, bool pmm, bool emailMode, bool signup)
        {
            return _organizationController.GetOrganizationUserSummuryLetter(itemId, accountId, pmm, emailMode, signup);
        }

        public int SendOrganizationUserSummuryLetter(int itemId, int accountId, bool signup, string to, string cc)
        {
            return _organizationController.SendOrganizationUserSummuryLetter(itemId, accountId, signup, to, cc);
        }

        public int DeleteOrganization(int itemId, bool leaveUsersInO365)
        {
            return _organizationController.DeleteOrganization(itemId, leaveUsersInO365);
        }

        public OrganizationStatistics GetOrganizationStatistics(int itemId)
        {
            return _organizationController.GetOrganizationStatistics(itemId);
        }

        public OrganizationStatistics GetOrganizationStatisticsByOrganization(int itemId)
        {
            return _organizationController.GetOrganizationStatisticsByOrganization(itemId);
        }

        public Organization GetOrganization(int itemId)
        {
            return _organizationController.GetOrganization(itemId);
        }

        public Organization[] GetOrganizationsByIds(int[] itemIds)
        {
            return _organizationController.GetOrganizationsByIds(itemIds);
        }

        public OrganizationStatisticsByOrg[] GetOrganizationStatisticsByOrgs(int[] itemIds)
        {
            return _organizationController.GetOrganizationStatisticsByOrgs(itemIds);
        }

        public string GetOrganizationName(int itemId)
        {
            return _organizationController.GetOrganizationName(itemId);
        }

        public int GetAccountIdByUserPrincipalName(int itemId, string userPrincipalName)
        {
            return _organizationController.GetAccountIdByUserPrincipalName(itemId, userPrincipalName);
        }

        public void SetDefaultOrganization(int newDefaultOrganizationId, int currentDefaultOrganizationId)
        {
            _organizationController.SetDefaultOrganization(newDefaultOrganizationId, currentDefaultOrganizationId);
        }

        public OrganizationUser GetUserGeneralSettingsWithExtraData(int itemId, int accountId)
        {
            return _organizationController.GetUserGeneralSettingsWithExtraData(itemId, accountId);
        }

        public ResultObject SendResetUserPasswordLinkSms(int itemId, int accountId, string reason, string phoneTo = null)
        {
            return _organizationController.SendResetUserPasswordLinkSms(itemId, accountId, reason, phoneTo);
        }

        public ResultObject SendUserPasswordRequestSms(int itemId, int accountId, string reason, string phoneTo)
        {
            return _organizationController.SendUserPasswordRequestSms(itemId, accountId, reason, phoneTo);
        }

        public ResultObject SendUserVerificationSms(int itemId, int accountId, string reason, string phoneTo, bool enableSmsVerification, bool allowVerifiedId = false)
        {
            return _organizationController.SendUserVerificationSms(itemId, accountId, reason, phoneTo, enableSmsVerification, allowVerifiedId);
        }

        public void SendUserPasswordRequestEmail(int itemId, int accountId, string reason, string mailTo)
        {
            _organizationController.SendUserPasswordRequestEmail(itemId, accountId, reason, mailTo);
        }

        public void SendLoginFailEmailNotification(string login, string ip)
        {
            _organizationController.SendLoginFailEmailNotification(login, ip);
        }

        public void SendLoginSuccessEmailNotification(string login, string ip)
        {
            _organizationController.SendLoginSuccessEmailNotification(login, ip);
        }

        public Organization[] GetOrganizationsByServiceId(int serviceId)
        {
            return _organizationController.GetOrganizationsByServiceId(serviceId);
        }

        public bool CheckRequiredManager(int serviceId)
        {
            return _organizationController.CheckRequiredManager(serviceId);
        }

        public int AddOrganizationDomain(int itemId, string domainName)
        {
            return _organizationController.AddOrganizationDomain(itemId, domainName);
        }

        public int ChangeOrganizationDomainType(int itemId, int domainId, ExchangeAcceptedDomainType newDomainType)
        {
            return _organizationController.ChangeOrganizationDomainType(itemId, domainId, newDomainType);
        }

        public List<OrganizationDomainName> GetOrganizationDomains(int itemId)
        {
            return _organizationController.GetOrganizationDomains(itemId);
        }

        public OrganizationDomainName GetOrganizationOnMicrosoftComDomain(int itemId)
        {
            return _organizationController.GetOrganizationOnMicrosoftComDomain(itemId);
        }

        public OrganizationDomainName GetOrganizationDomain(int itemId, int domainId)
        {
            return _organizationController.GetOrganizationDomain(itemId, domainId);
        }

        public OrganizationDomainName GetOrganizationDomainWithComparing(int itemId, int domainId)
        {
            return _organizationController.GetOrganizationDomainWithComparing(itemId, domainId);
        }

        public int DeleteOrganizationDomain(int itemId, int domainId)
        {
            return _organizationController.DeleteOrganizationDomain(itemId, domainId);
        }

        public int SetOrganizationDefaultDomain(int itemId, int domainId)
        {
            return _organizationController.SetOrganizationDefaultDomain(itemId, domainId);
        }

        public DataSet GetOrganizationObjectsByDomain(int itemId, string domainName)
        {
            return _organizationController.GetOrganizationObjectsByDomain(itemId, domainName);
        }

        public bool CheckDomainUsedByHostedOrganization(int itemId, int domainId)
        {
            return _organizationController.CheckDomainUsedByHostedOrganization(itemId, domainId);
        }

        public string[] CheckDomainsUsedByHostedOrganization(int itemId, string[] domainNames)
        {
            return _organizationController.CheckDomainsUsedByHostedOrganization(itemId, domainNames);
        }

        public int CreateUser(int itemId, string displayName, string name, string domain, string password, string alternateEmail, string subscriberNumber, bool enabled, bool sendNotification, string to, bool isO365Account, string twoFactorProvider, int? deviceProfileOverride)
        {
            return _organizationController.CreateUser(itemId, displayName, name, domain, password, alternateEmail, subscriberNumber, enabled, sendNotification, to, isO365Account, twoFactorProvider, deviceProfileOverride);
        }

        public void SetAccountBlockingExcluding(int accountId, bool exclude)
        {
            _organizationController.SetAccountBlockingExcluding(accountId, exclude);
        }

        public bool GetAccountBlockingExcluding(int accountId)
        {
            return _organizationController.GetAccountBlockingExcluding(accountId);
        }

        public void SetMigrationDestinationAccountId(int accountId, int? destinationAccountId)
        {
            _organizationController.SetMigrationDestinationAccountId(accountId, destinationAccountId);
        }

        public int? GetMigrationDestinationAccountId(int accountId)
        {
            return _organizationController.GetMigrationDestinationAccountId(accountId);
        }

        public string GetMigrationDestinationUpn(int accountId)
        {
            return _organizationController.GetMigrationDestinationUpn(accountId);
        }

        public void RenewPasswordForUser(int accountId, int itemId)
        {
            _organizationController.RenewPasswordForUser(accountId, itemId);
        }

        public void SetUserPasswordAutorenewed(int itemId, string upn, string password)
        {
            _organizationController.SetUserPasswordAutorenewed(itemId, upn, password);
        }

        public int MoveUserAnotherOrganization(int oldItemId, int destinationItemID, int accountId, string displayName, string accountName, string domainName, string password)
        {
            return _organizationController.MoveUserAnotherOrganization(oldItemId, destinationItemID, accountId, displayName, accountName, domainName, password);
        }

        public int ImportUser(int itemId, string accountName, string displayName, string name, string domain, string password, string subscriberNumber)
        {
            return _organizationController.ImportUser(itemId, accountName, displayName, name, domain, password, subscriberNumber);
        }

        public OrganizationDeletedUsersPaged GetOrganizationDeletedUsersPaged(int itemId, DataQueryOptions dataQueryOptions)
        {
            return _organizationController.GetOrganizationDeletedUsersPaged(itemId, dataQueryOptions);
        }

        public OrganizationDeletedUser GetOrganizationDeletedUser(int itemId, int accountId)
        {
            return _organizationController.GetOrganizationDeletedUser(itemId, accountId);
        }

        public bool IsUserRestorableFromAzureRecycleBin(int itemId, int accountId)
        {
            return _organizationController.IsUserRestorableFromAzureRecycleBin(itemId, accountId);
        }

        public int SetRestoredUser(RestoreUserTaskExecuteDataModel data)
        {
            return _organizationController.SetRestoredUser(data);
        }

        public BackgroundTask GetRestoreUserTask(int accountId)
        {
            return _organizationController.GetRestoreUserTask(accountId);
        }

        public List<LicenseRestoreMatch> MatchLicensesForRestore(int itemId, int accountId)
        {
            return _organizationController.MatchLicensesForRestore(itemId, accountId);
        }

        public Task<OrganizationUsersPaged> GetOrganizationUsersPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam)
        {
            return _organizationController.GetOrganizationUsersPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers, userStatusParam);
        }

        public Task<OrganizationUsersPaged> GetOrganizationUsersPagedSimple(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUserIds, string userStatusParam, string jobTitle, string department)
        {
            return _organizationController.GetOrganizationUsersPagedSimple(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUserIds, userStatusParam, jobTitle, department);
        }

        public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam)
        {
            return _organizationController.GetOrganizationUserSummariesPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers, userStatusParam);
        }

        public Task<OrganizationUserFacets> GetUserFacets(int itemId, int organizationLocationId, string[] facets)
        {
            return _organizationController.GetUserFacets(itemId, organizationLocationId, facets);
        }

        public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesByIds(int itemId, int[] accountIds)
        {
            return _organizationController.GetOrganizationUserSummariesByIds(itemId, accountIds);
        }

        public OrganizationUserSummary[] GetOrganizationUserSummariesByUpns(string[] userPrincipalNames)
        {
            return _organizationController.GetOrganizationUserSummariesByUpns(userPrincipalNames);
        }

        public Task<OrganizationUserProjectionsPaged> GetOrganizationUserProjectionsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, string[] fields, bool expandManager)
        {
            return _organizationController.GetOrganizationUserProjectionsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, fields, expandManager);
        }

        public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesByCriteria(int itemId, int organizationLocationId, UserAdvancedCriteria criteria, int startRow, int maximumRows)
        {
            return _organizationController.GetOrganizationUserSummariesByCriteria(itemId, organizationLocationId, criteria, startRow, maximumRows);
        }

        public Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesAcrossOrgs(int[] orgItemIds, UserAdvancedCriteria criteria, int startRow, int maximumRows)
        {
            return _organizationController.GetOrganizationUserSummariesAcrossOrgs(orgItemIds, criteria, startRow, maximumRows);
        }

        public Task<OrganizationUserIncludesPaged> GetOrganizationUserSummariesWithIncludes(int itemId, int organizationLocationId, string[] include, int startRow, int maximumRows)
        {
            return _organizationController.GetOrganizationUserSummariesWithIncludes(itemId, organizationLocationId, include, startRow, maximumRows);
        }

        public Task<UserSearchResult> SearchUsers(int[] orgItemIds, UserAdvancedCriteria criteria, string[] fields, string[] include, string sort, string cursor, int pageSize)
        {
            return _organizationController.SearchUsers(orgItemIds, criteria, fields, include, sort, cursor, pageSize);
        }

        public UserFieldInfo[] GetUserFieldCatalog()
        {
            return _organizationController.GetUserFieldCatalog();
        }

        public Task<OrganizationUsersPaged> GetOrganizationUsersPagedUnified(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam, string jobTitle, string department, string[] include)
        {
            return _organizationController.GetOrganizationUsersPagedUnified(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers, userStatusParam, jobTitle, department, include);
        }

        public string GetExchangeAccountDisplayName(int orgItemId, int accountId)
        {
            return _organizationController.GetExchangeAccountDisplayName(orgItemId, accountId);
        }

        public TalleRex.Providers.Base.HostedSolution.ExchangeAccount[] GetAllOrganizationAccounts(int orgItemId)
        {
            return _organizationController.GetAllOrganizationAccounts(orgItemId);
        }

        public Task<OrganizationUsersPaged> GetOrganizationUsersPagedWithOneDriveInfo(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers)
        {
            return _organizationController.GetOrganizationUsersPagedWithOneDriveInfo(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers);
        }

        public Task<OrganizationUsersPaged> GetOrganizationUsersPagedWithOneDriveInfoAndItemsNumber(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId)
        {
            return _organizationController.GetOrganizationUsersPagedWithOneDriveInfoAndItemsNumber(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId);
        }

        public Task<byte[]> GetUsersListFile(int itemId)
        {
            return _organizationController.GetUsersListFile(itemId);
        }

        public Task GenerateUsersListReport(int itemId, int packageId, string directory, string file)
        {
            return _organizationController.GenerateUsersListReport(itemId, packageId, directory, file);
        }

        public OrganizationUser GetUserGeneralSettings(int itemId, int accountId)
        {
            return _organizationController.GetUserGeneralSettings(itemId, accountId);
        }

        public OrganizationUser[] GetUsersGeneralSettings(int itemId, int[] accountIds)
        {
            return _organizationController.GetUsersGeneralSettings(itemId, accountIds);
        }

        public byte[] GetUserThumbnailPhoto(int itemId, int accountId)
        {
            return _organizationController.GetUserThumbnailPhoto(itemId, accountId);
        }

        public int SetUserGeneralSettings(int itemId, int accountId, string displayName, string password, string alternateEmail, bool hideAddressBook, bool disabled, bool locked, bool excludeFromIUReport, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string extension1, string directPhone, string extension2, string pager, string webPage, string notes, string externalEmail, string subscriberNumber, int levelId, bool isVIP, bool userMustChangePassword, bool passwordNeverExpires, int? organizationLocationId, string twoFactorProvider, bool excludeFromMaichimpSync, int? deviceProfileOverride, bool autoRenewPassword, bool savePasswordToVault, bool excludeFromUsersWithoutManagerReport, bool excludeFromMFACompliance, string exclusionReasonMFACompliance, int? exclusionReasonMFAComplianceUpdatedBy, bool excludeFromMFAEnforcement, bool excludeFromBlockLegacyAuthentication, bool ignoreOversizedMailboxCondition)
        {
            return _organizationController.SetUserGeneralSettings(itemId, accountId, displayName, password, alternateEmail, hideAddressBook, disabled, locked, excludeFromIUReport, firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName, businessPhone, fax, homePhone, mobilePhone, extension1, directPhone, extension2, pager, webPage, notes, externalEmail, subscriberNumber, levelId, isVIP, userMustChangePassword, passwordNeverExpires, organizationLocationId, twoFactorProvider, excludeFromMaichimpSync, deviceProfileOverride, autoRenewPassword, savePasswordToVault, excludeFromUsersWithoutManagerReport, excludeFromMFACompliance, exclusionReasonMFACompliance, exclusionReasonMFAComplianceUpdatedBy, excludeFromMFAEnforcement, excludeFromBlockLegacyAuthentication, ignoreOversizedMailboxCondition);
        }

        public void UpdateUserCustomData(int itemId, int accountId, string custom1, string custom2, string custom3, string custom4, string custom5, string custom6, string custom7, string custom8, string custom9, string custom10)
        {
            _organizationController.UpdateUserCustomData(itemId, accountId, custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10);
        }

        public void AddOrUpdateOrganizationUserDateProperty(int accountId, UserProperty property, DateTime? value)
        {
            _organizationController.AddOrUpdateOrganizationUserDateProperty(accountId, property, value);
        }

        public UserSettings GetHostedOrganizationPolicy(int userId)
        {
            return _organizationController.GetHostedOrganizationPolicy(userId);
        }

        public DateTime? GetOrganizationUserDateProperty(int accountId, UserProperty property)
        {
            return _organizationController.GetOrganizationUserDateProperty(accountId, property);
        }

        public string GetOrganizationUserStringProperty(int accountId, UserProperty property)
        {
            return _organizationController.GetOrganizationUserStringProperty(accountId, property);
        }

        public void AddOrUpdateOrganizationUserStringProperty(int accountId, UserProperty property, string value)
        {
            _organizationController.AddOrUpdateOrganizationUserStringProperty(accountId, property, value);
        }

        public void SetUsersOffice(int itemId, string office, string oldOffice)
        {
            _organizationController.SetUsersOffice(itemId, office, oldOffice);
        }

        public int SetUserServiceLevel(int itemId, int accountId, int levelId)
        {
            return _organizationController.SetUserServiceLevel(itemId, accountId, levelId);
        }

        public ServiceLevelMissingLicense[] GetUserServiceLevelMissingLicenses(int itemId, int accountId, int levelId)
        {
            return _organizationController.GetUserServiceLevelMissingLicenses(itemId, accountId, levelId);
        }

        public Task<int> SetUsersManager(int itemId, int[] accountIds, int managerAccountId)
        {
            return _organizationController.SetUsersManager(itemId, accountIds, managerAccountId);
        }

        public int SetUserPrincipalName(int itemId, int accountId, string userPrincipalName, InheritUPN inherit)
        {
            return _organizationController.SetUserPrincipalName(itemId, accountId, userPrincipalName, inherit);
        }

        public ResultObject SetUserThumbnailPhoto(int itemId, int accountId, byte[] photo)
        {
            return _organizationController.SetUserThumbnailPhoto(itemId, accountId, photo);
        }

        public int SetUserPassword(int itemId, int accountId, string password)
        {
            return _organizationController.SetUserPassword(itemId, accountId, password);
        }

        public List<OrganizationUser> SearchAccounts(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeMailboxes)
        {
            return _organizationController.SearchAccounts(itemId, filterColumn, filterValue, sortColumn, includeMailboxes);
        }

        public OrganizationByDomainResult GetOrganizationByDomain(string domainOrAddress)
        {
            return _organizationController.GetOrganizationByDomain(domainOrAddress);
        }

        public int SetDeletedUser(DeleteUserTaskExecuteDataModel data)
        {
            return _organizationController.SetDeletedUser(data);
        }

        public BackgroundTask GetDeletedOrArchivedUserTask(int accountId)
        {
            return _organizationController.GetDeletedOrArchivedUserTask(accountId);
        }

        public void DeleteTenantAdmin(int itemId, string adminPrincipalName)
        {
            _organizationController.DeleteTenantAdmin(itemId, adminPrincipalName);
        }

        public byte[] GetArchiveFileBinaryChunkById(int packageId, int itemId, int deleteAccountId, int archiveId, long offset, int length)
        {
            return _organizationController.GetArchiveFileBinaryChunkById(packageId, itemId, deleteAccountId, archiveId, offset, length);
        }

        public Uri GetArchiveFileSasUri(int itemId, int deleteAccountId, int archiveId)
        {
            return _organizationController.GetArchiveFileSasUri(itemId, deleteAccountId, archiveId);
        }

        public void DeleteMailboxArchive(int packageId, int itemId, int deleteAccountId, int archiveId)
        {
            _organizationController.DeleteMailboxArchive(packageId, itemId, deleteAccountId, archiveId);
        }

        public SystemFile GetMailboxArchiveFileInfo(int packageId, int itemId, int deleteAccountId, int archiveId)
        {
            return _organizationController.GetMailboxArchiveFileInfo(packageId, itemId, deleteAccountId, archiveId);
        }

        public int DeleteUser(int itemId, int accountId, bool leaveUserInO365, bool deleteFromRemoteAd)
        {
            return _organizationController.DeleteUser(itemId, accountId, leaveUserInO365, deleteFromRemoteAd);
        }

        public PasswordPolicyResult GetPasswordPolicy(int itemId)
        {
            return _organizationController.GetPasswordPolicy(itemId);
        }

        public void SendResetUserPasswordEmail(int itemId, int accountId, string reason, string mailTo)
        {
            _organizationController.SendResetUserPasswordEmail(itemId, accountId, reason, mailTo);
        }

        public void SendUserVerificationEmail(int itemId, int accountId, string reason, string mailTo, bool enableSmsVerification, bool allowVerifiedId = false)
        {
            _organizationController.SendUserVerificationEmail(itemId, accountId, reason, mailTo, enableSmsVerification, allowVerifiedId);
        }

        public void SendNewO365UserEmail(int itemId, int accountId, bool showPasswordResetLink)
        {
            _organizationController.SendNewO365UserEmail(itemId, accountId, showPasswordResetLink);
        }

        public AccessToken CreatePasswordResetAccessToken(int itemId, int accountId)
        {
            return _organizationController.CreatePasswordResetAccessToken(itemId, accountId);
        }

        public int SetUserCountry(int itemId, int accountId, string country)
        {
            return _organizationController.SetUserCountry(itemId, accountId, country);
        }

        public void AddAccountPasswordResetState(PasswordResetState passwordResetState)
        {
            _organizationController.AddAccountPasswordResetState(passwordResetState);
        }

        public void RemoveAccountPasswordResetState(int accountId, bool isPasswordReseted)
        {
            _organizationController.RemoveAccountPasswordResetState(accountId, isPasswordReseted);
        }

        public bool IsExistsAccountPasswordResetState(int accountId)
        {
            return _organizationController.IsExistsAccountPasswordResetState(accountId);
        }

        public OrganizationUser GetAccountByUserPrincipalName(string userPrincipalName)
        {
            return _organizationController.GetAccountByUserPrincipalName(userPrincipalName);
        }

        public ExchangeEmailAddress[] GetMailboxEmailAddresses(int itemId, int accountId)
        {
            return _organizationController.GetMailboxEmailAddresses(itemId, accountId);
        }

        public int AddMailboxEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _organizationController.AddMailboxEmailAddress(itemId, accountId, emailAddress);
        }

        public int SetMailboxPrimaryEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _organizationController.SetMailboxPrimaryEmailAddress(itemId, accountId, emailAddress);
        }

        public int DeleteMailboxEmailAddresses(int itemId, int accountId, string[] emailAddresses)
        {
            return _organizationController.DeleteMailboxEmailAddresses(itemId, accountId, emailAddresses);
        }

        public int CreateSecurityGroup(int itemId, string displayName)
        {
            return _organizationController.CreateSecurityGroup(itemId, displayName);
        }

        public OrganizationSecurityGroup GetSecurityGroupGeneralSettings(int itemId, int accountId)
        {
            return _organizationController.GetSecurityGroupGeneralSettings(itemId, accountId);
        }

        public int DeleteSecurityGroup(int itemId, int accountId)
        {
            return _organizationController.DeleteSecurityGroup(itemId, accountId);
        }

        public int SetSecurityGroupGeneralSettings(int itemId, int accountId, string displayName, string[] memberAccounts, string notes, int organizationLocationId)
        {
            return _organizationController.SetSecurityGroupGeneralSettings(itemId, accountId, displayName, memberAccounts, notes, organizationLocationId);
        }

        public ExchangeAccountsPaged GetOrganizationSecurityGroupsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId)
        {
            return _organizationController.GetOrganizationSecurityGroupsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId);
        }

        public int AddObjectToSecurityGroup(int itemId, int accountId, string groupName)
        {
            return _organizationController.AddObjectToSecurityGroup(itemId, accountId, groupName);
        }

        public int DeleteObjectFromSecurityGroup(int itemId, int accountId, string groupName)
        {
            return _organizationController.DeleteObjectFromSecurityGroup(itemId, accountId, groupName);
        }

        public ExchangeAccount[] GetSecurityGroupsByMember(int itemId, int accountId)
        {
            return _organizationController.GetSecurityGroupsByMember(itemId, accountId);
        }

        public ExchangeAccount[] GetSecurityGroupsByMemberFast(int itemId, int accountId)
        {
            return _organizationController.GetSecurityGroupsByMemberFast(itemId, accountId);
        }

        public bool ValidateCredentialsUnsafe(string login, string password)
        {
            return _organizationController.ValidateCredentialsUnsafe(login, password);
        }

        public bool GetTwoFactorRequiredByLogin(string login)
        {
            return _organizationController.GetTwoFactorRequiredByLogin(login);
        }

        public bool GetTwoFactorRequired()
        {
            return _organizationController.GetTwoFactorRequired();
        }

        public bool IsExternalLoginMfaEnabled(int accountId)
        {
            return _organizationController.IsExternalLoginMfaEnabled(accountId);
        }

        public string GetTwoFactorRequiredDefault()
        {
            return _organizationController.GetTwoFactorRequiredDefault();
        }

        public void SendTwoFactorCode(string login, string code)
        {
            _organizationController.SendTwoFactorCode(login, code);
        }

        public bool ValidateCredentials(string login, string password, int? orgItemId)
        {
            return _organizationController.ValidateCredentials(login, password, orgItemId);
        }

        public bool ValidateCredentialsWithExceptions(string login, string password, int? orgItemId)
        {
            return _organizationController.ValidateCredentialsWithExceptions(login, password, orgItemId);
        }

        public int? GetUserOrgItemId(string login)
        {
            return _organizationController.GetUserOrgItemId(login);
        }

        public OrganizationDomainName GetOrganizationDomainByDomain(string login)
        {
            return _organizationController.GetOrganizationDomainByDomain(login);
        }

        public List<ExchangeAccount> SearchOrganizationAccounts(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeOnlySecurityGroups)
        {
            return _organizationController.SearchOrganizationAccounts(itemId, filterColumn, filterValue, sortColumn, includeOnlySecurityGroups);
        }

        public List<ExchangeAccount> SearchOrganizationAccountsWithFoldersPermissions(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeOnlySecurityGroups)
        {
            return _organizationController.SearchOrganizationAccountsWithFoldersPermissions(itemId, filterColumn, filterValue, sortColumn, includeOnlySecurityGroups);
        }

        public byte[] GenerateSecurityGroupReport(int itemId)
        {
            return _organizationController.GenerateSecurityGroupReport(itemId);
        }

        public List<AdditionalGroup> GetAdditionalGroups(int userId)
        {
            return _organizationController.GetAdditionalGroups(userId);
        }

        public void UpdateAdditionalGroup(int groupId, string groupName)
        {
            _organizationController.UpdateAdditionalGroup(groupId, groupName);
        }

        public void DeleteAdditionalGroup(int groupId)
        {
            _organizationController.DeleteAdditionalGroup(groupId);
        }

        public int AddAdditionalGroup(int userId, string groupName)
        {
            return _organizationController.AddAdditionalGroup(userId, groupName);
        }

        public ServiceLevel[] GetSupportServiceLevels()
        {
            return _organizationController.GetSupportServiceLevels();
        }

        public void UpdateSupportServiceLevel(ServiceLevel serviceLevel)
        {
            _organizationController.UpdateSupportServiceLevel(serviceLevel);
        }

        public ResultObject DeleteSupportServiceLevel(int levelId)
        {
            return _organizationController.DeleteSupportServiceLevel(levelId);
        }

        public int AddSupportServiceLevel(ServiceLevel serviceLevel)
        {
            return _organizationController.AddSupportServiceLevel(serviceLevel);
        }

        public ServiceLevel GetSupportServiceLevel(int levelID)
        {
            return _organizationController.GetSupportServiceLevel(levelID);
        }

        public bool CheckIsServiceLevelRequired(int itemId)
        {
            return _organizationController.CheckIsServiceLevelRequired(itemId);
        }

        public Task<List<OrganizationServiceLevel>> GetOrganizationServiceLevels()
        {
            return _organizationController.GetOrganizationServiceLevels();
        }

        public Task<List<OrganizationServiceLevel>> GetOrganizationServiceLevelsWithAssignedCount()
        {
            return _organizationController.GetOrganizationServiceLevelsWithAssignedCount();
        }

        public Task<OrganizationServiceLevel> GetOrganizationServiceLevel(int orgServiceLevelId)
        {
            return _organizationController.GetOrganizationServiceLevel(orgServiceLevelId);
        }

        public OrganizationServiceLevel GetOrganizationServiceLevelByOrgId(int orgId)
        {
            return _organizationController.GetOrganizationServiceLevelByOrgId(orgId);
        }

        public Task<int> AddOrganizationServiceLevel(OrganizationServiceLevel orgServiceLevel)
        {
            return _organizationController.AddOrganizationServiceLevel(orgServiceLevel);
        }

        public Task UpdateOrganizationServiceLevel(OrganizationServiceLevel orgServiceLevel)
        {
            return _organizationController.UpdateOrganizationServiceLevel(orgServiceLevel);
        }

        public Task DeleteOrganizationServiceLevel(int orgServiceLevelId)
        {
            return _organizationController.DeleteOrganizationServiceLevel(orgServiceLevelId);
        }

        public int AddOrganizationLocation(int itemId, OrganizationLocation location)
        {
            return _organizationController.AddOrganizationLocation(itemId, location);
        }

        public int UpdateOrganizationLocation(int itemId, OrganizationLocation location)
        {
            return _organizationController.UpdateOrganizationLocation(itemId, location);
        }

        public Task<int> DeleteOrganizationLocation(int itemId, int id)
        {
            return _organizationController.DeleteOrganizationLocation(itemId, id);
        }

        public OrganizationLocation GetOrganizationLocation(int itemId, int id)
        {
            return _organizationController.GetOrganizationLocation(itemId, id);
        }

        public OrganizationLocation GetOrganizationLocationFast(int id)
        {
            return _organizationController.GetOrganizationLocationFast(id);
        }

        public OrganizationLocation GetDefaultLocationByUserId(int userId)
        {
            return _organizationController.GetDefaultLocationByUserId(userId);
        }

        public List<OrganizationLocation> GetOrganizationLocations(int itemId)
        {
            return _organizationController.GetOrganizationLocations(itemId);
        }

        public List<OrganizationLocation> GetOrganizationLocationsFromDb(int itemId, bool withDefault = true)
        {
            return _organizationController.GetOrganizationLocationsFromDb(itemId, withDefault);
        }

        public List<OrganizationLocation> GetPeerAvailableOrganizationLocations(int peerUserId)
        {
            return _organizationController.GetPeerAvailableOrganizationLocations(peerUserId);
        }

        public int SetExchangeAccountLocationId(int itemId, int accountId, int id)
        {
            return _organizationController.SetExchangeAccountLocationId(itemId, accountId, id);
        }

        public int GetExchangeAccountLocationId(int itemId, int accountId)
        {
            return _organizationController.GetExchangeAccountLocationId(itemId, accountId);
        }

        public void SetLocationForMultipleAccountsBackground(int itemId, List<int> accountsIds, int locationId, int createdBy)
        {
            _organizationController.SetLocationForMultipleAccountsBackground(itemId, accountsIds, locationId, createdBy);
        }

        public List<EmailSignature> GetOrganizationEmailSignatures(int itemId)
        {
            return _organizationController.GetOrganizationEmailSignatures(itemId);
        }

        public Task<EmailSignature[]> GetPersonalEmailSignatures(int itemId, int accountId)
        {
            return _organizationController.GetPersonalEmailSignatures(itemId, accountId);
        }

        public EmailSignature GetEmailSignatureById(int id)
        {
            return _organizationController.GetEmailSignatureById(id);
        }

        public Task<PagedData<EmailSignature>> GetEmailSignaturesPaged(int orgItemId, int? accountId, bool includeOrganization, int pageSize, int pageIndex, string searchInput, string searchField, string orderBy)
        {
            return _organizationController.GetEmailSignaturesPaged(orgItemId, accountId, includeOrganization, pageSize, pageIndex, searchInput, searchField, orderBy);
        }

        public void AddEmailSignature(EmailSignature signature)
        {
            _organizationController.AddEmailSignature(signature);
        }

        public void UpdateEmailSignature(EmailSignature signature)
        {
            _organizationController.UpdateEmailSignature(signature);
        }

        public void DeleteEmailSignature(int signatureId, int itemId)
        {
            _organizationController.DeleteEmailSignature(signatureId, itemId);
        }

        public void UpdateOrganizationUsersSignatures(int itemId)
        {
            _organizationController.UpdateOrganizationUsersSignatures(itemId);
        }

        public void UpdateExchangeAccountEmailSignature(int accountId, int itemId)
        {
            _organizationController.UpdateExchangeAccountEmailSignature(accountId, itemId);
        }

        public void SpaceExchangeServerEmailSignatureManagement(int itemId, OrganizationPasswordSettings settings)
        {
            _organizationController.SpaceExchangeServerEmailSignatureManagement(itemId, settings);
        }

        public void UpdateOrganizationEmailSignatureSettings(int itemId, EmailSignatureSettings settings, bool updateAccountsWithoutSignatures)
        {
            _organizationController.UpdateOrganizationEmailSignatureSettings(itemId, settings, updateAccountsWithoutSignatures);
        }

        public EmailSignatureSettings GetOrganizationEmailSignatureSettings(int itemId)
        {
            return _organizationController.GetOrganizationEmailSignatureSettings(itemId);
        }

        public Task<EmailSignature[]> GetEmailSignaturesByAccountId(int itemId, int accountId, bool personal)
        {
            return _organizationController.GetEmailSignaturesByAccountId(itemId, accountId, personal);
        }

        public Task<EmailSignature[]> GetAllEmailSignaturesByAccountId(int orgItemId, int accountId)
        {
            return _organizationController.GetAllEmailSignaturesByAccountId(orgItemId, accountId);
        }

        public Task<PagedData<EmailSignatureGroup>> GetSignatureGroupsPaged(int orgItemId, int pageSize, int pageIndex, string searchInput, string searchField, string orderBy)
        {
            return _organizationController.GetSignatureGroupsPaged(orgItemId, pageSize, pageIndex, searchInput, searchField, orderBy);
        }

        public Task<EmailSignatureGroup> GetSignatureGroup(int groupId)
        {
            return _organizationController.GetSignatureGroup(groupId);
        }

        public Task<int> CreateSignatureGroup(EmailSignatureGroup group)
        {
            return _organizationController.CreateSignatureGroup(group);
        }

        public Task UpdateSignatureGroup(EmailSignatureGroup group)
        {
            return _organizationController.UpdateSignatureGroup(group);
        }

        public Task DeleteSignatureGroup(int groupId)
        {
            return _organizationController.DeleteSignatureGroup(groupId);
        }

        public DirectoryEntryForImport[] GetOrgDirectoryEntriesForImport(int itemId, int locationId, DirectoryEntryForImportFilter filter)
        {
            return _organizationController.GetOrgDirectoryEntriesForImport(itemId, locationId, filter);
        }

        public DirectoryEntryForImport[] GetAllDirectoryEntriesForImport(int itemId, DirectoryEntryForImportFilter filter)
        {
            return _organizationController.GetAllDirectoryEntriesForImport(itemId, filter);
        }

        public int ImportDirectoryEntries(int itemId, List<DirectoryEntryForImport> entries, int locationId, int serviceLevelId)
        {
            return _organizationController.ImportDirectoryEntries(itemId, entries, locationId, serviceLevelId);
        }

        public List<ExchangeAccountArchive> GetExchangeAccountArchives(int itemId, int accountId)
        {
            return _organizationController.GetExchangeAccountArchives(itemId, accountId);
        }

        public ExchangeAccountArchive GetExchangeAccountArchivesById(int accountId, int archiveId)
        {
            return _organizationController.GetExchangeAccountArchivesById(accountId, archiveId);
        }

        public List<ArchiveWizardOrg> GetOrgsWithArchiving(int storageSpaceId, string filter, string sort)
        {
            return _organizationController.GetOrgsWithArchiving(storageSpaceId, filter, sort);
        }

        public void CreateNewArchiveFolders(int spaceId, int[] orgIds)
        {
            _organizationController.CreateNewArchiveFolders(spaceId, orgIds);
        }

        public void RewriteArchiveFolderPaths(int spaceId, int[] orgIds)
        {
            _organizationController.RewriteArchiveFolderPaths(spaceId, orgIds);
        }

        public AclTestResult[] CheckServiceAclIssues(int serviceId)
        {
            return _organizationController.CheckServiceAclIssues(serviceId);
        }

        public void FixServiceAclIssue(int serviceId, string ouPath)
        {
            _organizationController.FixServiceAclIssue(serviceId, ouPath);
        }

        public AclTestResult CheckAclIssues(int itemId)
        {
            return _organizationController.CheckAclIssues(itemId);
        }

        public void FixAclIssues(int itemId)
        {
            _organizationController.FixAclIssues(itemId);
        }

        public bool CheckIfLicenseWithEMSResourceGroupExistForAccount(int itemId, int accountId)
        {
            return _organizationController.CheckIfLicenseWithEMSResourceGroupExistForAccount(itemId, accountId);
        }

        public List<ExchangeAccount> GetOrganizationGlobalAdministratorUsers(int itemId)
        {
            return _organizationController.GetOrganizationGlobalAdministratorUsers(itemId);
        }

        public List<Organization> GetOrganizationsWithO365Settings(int userId)
        {
            return _organizationController.GetOrganizationsWithO365Settings(userId);
        }

        public void UpdateIntuneScheduleForAllOrgs(int userId)
        {
            _organizationController.UpdateIntuneScheduleForAllOrgs(userId);
        }

        public bool OrgHasOfferWithIntuneResourceGroup(int itemId)
        {
            return _organizationController.OrgHasOfferWithIntuneResourceGroup(itemId);
        }

        public bool VerifyOrgGoogleDomainSharedContactsSyncClientRefreshToken(int itemId)
        {
            return _googleController.VerifyOrgGoogleDomainSharedContactsSyncClientRefreshToken(itemId);
        }

        public bool CompleteGoogleApiAuthorization(int itemId, string[] scopes, string authCode, string redirectUri)
        {
            return _googleController.CompleteGoogleApiAuthorization(itemId, scopes, authCode, redirectUri);
        }

        public OrganizationGeneralSettings GetOrganizationGeneralSettingsExtended(int itemId)
        {
            return _organizationController.GetOrganizationGeneralSettingsExtended(itemId);
        }

        public OrgEntities[] GetAllOrgUsers(int[] orgItemIds)
        {
            return _organizationController.GetAllOrgUsers(orgItemIds);
        }

        public string GetOrgUserDisplayName(int orgUserId)
        {
            return _organizationController.GetOrgUserDisplayName(orgUserId);
        }

        public OrganizationAzureSecuritySettings GetOrganizationAzureSecuritySettings(int itemId)
        {
            return _organizationController.GetOrganizationAzureSecuritySettings(itemId);
        }

        public int UpdateOrganizationAzureSecuritySettings(int itemId, OrganizationAzureSecuritySettings settings)
        {
            return _organizationController.UpdateOrganizationAzureSecuritySettings(itemId, settings);
        }

        public int ResetOrganizationConnectWiseSettingsToServiceLevel(int itemId)
        {
            return _organizationController.ResetOrganizationConnectWiseSettingsToServiceLevel(itemId);
        }

        public EsOrganizationMicrosoft365SecuritySettingsModel GetOrganizationMicrosoft365SecuritySettings(int itemId)
        {
            return _organizationController.GetOrganizationMicrosoft365SecuritySettings(itemId);
        }

        public int UpdateOrganizationMicrosoft365SecuritySettings(int itemId, EsOrganizationMicrosoft365SecuritySettingsModel settings)
        {
            return _organizationController.UpdateOrganizationMicrosoft365SecuritySettings(itemId, settings);
        }

        public void SetExchangeAccountEmailSignature(int accountId, int? signatureId)
        {
            _organizationController.SetExchangeAccountEmailSignature(accountId, signatureId);
        }

        public TalleRex.EnterpriseServer.Base.CustomFields.CustomField[] GetCustomFields(int? itemId)
        {
            return _organizationController.GetCustomFields(itemId);
        }

        public int AddCustomFields(int? orgItemId, TalleRex.EnterpriseServer.Base.CustomFields.CustomField[] customFields)
        {
            return _organizationController.AddCustomFields(orgItemId, customFields);
        }

        public int UpdateCustomFields(int? orgItemId, TalleRex.EnterpriseServer.Base.CustomFields.CustomField[] customFields)
        {
            return _organizationController.UpdateCustomFields(orgItemId, customFields);
        }

        public int DeleteCustomFields(int? orgItemId, int[] ids)
        {
            return _organizationController.DeleteCustomFields(orgItemId, ids);
        }

        public void DisableOrganizationUserAccount(int orgItemId, string userPrincipalName)
        {
            _organizationController.DisableOrganizationUserAccount(orgItemId, userPrincipalName);
        }

        public DisableUserOptionsTemplate GetDisableUserOptionsTemplate(int orgItemId)
        {
            return _organizationController.GetDisableUserOptionsTemplate(orgItemId);
        }

        public Task DisableOrganizationUserAccountExt(int orgItemId, int accountId, DisableUserOptions options)
        {
            return _organizationController.DisableOrganizationUserAccountExt(orgItemId, accountId, options);
        }

        public bool DoNotDisableUserOnUkgStatus(int accountId)
        {
            return _organizationController.DoNotDisableUserOnUkgStatus(accountId);
        }

        public void SetDoNotDisableUserOnUkgStatus(int accountId, bool doNotDisableUserOnUkgStatus)
        {
            _organizationController.SetDoNotDisableUserOnUkgStatus(accountId, doNotDisableUserOnUkgStatus);
        }

        public void RevokeSignInSessions(int orgItemId, int accountId)
        {
            _organizationController.RevokeSignInSessions(orgItemId, accountId);
        }

        public ExchangeDisclaimerSettings GetOrganizationEmailDisclaimerSettings(int itemId)
        {
            return _organizationController.GetOrganizationEmailDisclaimerSettings(itemId);
        }

        public Task<byte[]> GetLocationsReportExcelData(int itemId)
        {
            return _locationsReportService.GetLocationsReportExcelData(itemId);
        }

        public Task<int> GetOrganizationDeletedUsersCount(int orgItemId)
        {
            return _organizationController.GetOrganizationDeletedUsersCount(orgItemId);
        }

        public Task<int> GetOrganizationUsersCount(int orgItemId)
        {
            return _organizationController.GetOrganizationUsersCount(orgItemId);
        }

        public Task<int> GetOrganizationActiveUsersCount(int orgItemId)
        {
            return _organizationController.GetOrganizationActiveUsersCount(orgItemId);
        }

        public string[] GetPropertyValuesForAllUsersInOrganization(int orgItemId, string propertyName)
        {
            return _organizationController.GetPropertyValuesForAllUsersInOrganization(orgItemId, propertyName);
        }

        public Task<int> GetOrganizationDisabledUsersCount(int orgItemId)
        {
            return _organizationController.GetOrganizationDisabledUsersCount(orgItemId);
        }

        public void UpdateSecurityComplianceMfaStateForUser(int itemId, int accountId)
        {
            _organizationController.UpdateSecurityComplianceMfaStateForUser(itemId, accountId);
        }

        public AuthOtpSetup GetAuthOtpSetup(int orgItemId, int accountId)
        {
            return _authOtpService.GetAuthOtpSetup(orgItemId, accountId);
        }

        public bool SetAuthOtpSetup(int orgItemId, int accountId, string secret, string code)
        {
            return _authOtpService.SetAuthOtpSetup(orgItemId, accountId, secret, code);
        }

        public void ResetAuthOtpSetup(int orgItemId, int accountId)
        {
            _authOtpService.ResetAuthOtpSetup(orgItemId, accountId);
        }

        public bool HasAuthOtp(int orgItemId, int accountId)
        {
            return _authOtpService.HasAuthOtp(orgItemId, accountId);
        }

        public void RevokeAllUserSessions(int orgItemId, int accountId)
        {
            _organizationController.RevokeAllUserSessions(orgItemId, accountId);
        }

        public void DisableUserDevices(int orgItemId, int accountId)
        {
            _organizationController.DisableUserDevices(orgItemId, accountId);
        }

        public void RemoveFromAllGroups(int orgItemId, int accountId)
        {
            _organizationController.RemoveFromAllGroups(orgItemId, accountId);
        }

        public UserRoleDefinition[] GetUserRoles(int itemId)
        {
            return _userRolesController.GetUserRoles(itemId);
        }

        public UserRoleDefinition GetUserRole(int itemId, int userRoleId)
        {
            return _userRolesController.GetUserRole(itemId, userRoleId);
        }

        public UserRoleReference[] GetUserRoleReferences(int itemId)
        {
            return _userRolesController.GetUserRoleReferences(itemId);
        }

        public int AddOrUpdateUserRole(int itemId, UserRoleDefinition userRole, int? sourceTemplateId = null)
        {
            return _userRolesController.AddOrUpdateUserRole(itemId, userRole, sourceTemplateId);
        }

        public void RemoveUserRole(int itemId, int userRoleId)
        {
            _userRolesController.RemoveUserRole(itemId, userRoleId);
        }

        public string[] GetDepartmentsFromUserRoles(int itemId)
        {
            return _userRolesController.GetDepartmentsFromUserRoles(itemId);
        }

        public string[] GetJobTitlesFromUserRoles(int itemId)
        {
            return _userRolesController.GetJobTitlesFromUserRoles(itemId);
        }

        public UserRoleDefinition[] GetUserCreationRules(int itemId)
        {
            return _userRolesController.GetUserCreationRules(itemId);
        }

        public bool HasUserRoles(int itemId)
        {
            return _userRolesController.HasUserRoles(itemId);
        }

        public int[] GetMatchingUserRoleIds(int itemId, string jobTitle, string department, int locationId)
        {
            return _userRolesController.GetMatchingUserRoleIds(itemId, jobTitle, department, locationId);
        }

        public UserRoleMergeResult MergeUserRoles(int itemId, int[] userRoleIds)
        {
            return _userRolesController.MergeUserRoles(itemId, userRoleIds);
        }

        public UserRoleReference[] GetUserRoleAssignments(int itemId, int accountId)
        {
            return _userRolesController.GetUserRoleAssignments(itemId, accountId);
        }

        public Task AssignUserRolesOnCreate(int itemId, int accountId, int[] userRoleIds, string sourceDetail = null)
        {
            return _userRolesController.AssignUserRolesOnCreate(itemId, accountId, userRoleIds, sourceDetail);
        }

        public UserRoleAssignmentInfo[] GetUserRoleAssignmentDetails(int itemId, int accountId)
        {
            return _userRolesController.GetUserRoleAssignmentDetails(itemId, accountId);
        }

        public UserRoleAssignedUser[] GetUserRoleAssignedUsers(int itemId, int userRoleId)
        {
            return _userRolesController.GetUserRoleAssignedUsers(itemId, userRoleId);
        }

        public int[] GetUsersWithUserRoleIds(int itemId)
        {
            return _userRolesController.GetUsersWithUserRoleIds(itemId);
        }

        public UserRoleAssignmentHistoryEntry[] GetUserRoleAssignmentHistory(int itemId, int? accountId = null, int? userRoleId = null, int top = 100)
        {
            return _userRolesController.GetUserRoleAssignmentHistory(itemId, accountId, userRoleId, top);
        }

        public UserRoleDriftReportRow[] GetUserRolesDriftReport(int itemId)
        {
            return _userRolesController.GetUserRolesDriftReport(itemId);
        }

        public UserRoleMatchExplanation[] ExplainUserRoleMatch(int itemId, string jobTitle, string department, int locationId)
        {
            return _userRolesController.ExplainUserRoleMatch(itemId, jobTitle, department, locationId);
        }

        public Task<UserRoleComplianceResult> CheckUserRolesCompliance(int itemId, int accountId)
        {
            return _userRolesController.CheckUserRolesCompliance(itemId, accountId);
        }

        public Task<UserRoleChangePreview> PreviewAssignUserRole(int itemId, int accountId, int userRoleId)
        {
            return _userRolesController.PreviewAssignUserRole(itemId, accountId, userRoleId);
        }

        public Task<UserRoleChangePreview> PreviewRemoveUserRole(int itemId, int accountId, int userRoleId)
        {
            return _userRolesController.PreviewRemoveUserRole(itemId, accountId, userRoleId);
        }

        public Task<UserRoleApplyResult> AssignUserRole(int itemId, int accountId, int userRoleId, string[] changeKeys)
        {
            return _userRolesController.AssignUserRole(itemId, accountId, userRoleId, changeKeys);
        }

        public Task<UserRoleApplyResult> UnassignUserRole(int itemId, int accountId, int userRoleId, string[] changeKeys)
        {
            return _userRolesController.UnassignUserRole(itemId, accountId, userRoleId, changeKeys);
        }

        public Task<UserRoleApplyResult> FixUserRoleIssues(int itemId, int accountId, string[] issueKeys)
        {
            return _userRolesController.FixUserRoleIssues(itemId, accountId, issueKeys);
        }

        public Task<System.Collections.Generic.IList<UserRoleBulkResult>> AssignUserRoleBulk(int itemId, List<int> accountIds, int userRoleId, bool includeLicenses = false)
        {
            return _userRolesController.AssignUserRoleBulk(itemId, accountIds, userRoleId, includeLicenses);
        }

        public Task<System.Collections.Generic.IList<UserRoleBulkResult>> UnassignUserRoleBulk(int itemId, List<int> accountIds, int userRoleId)
        {
            return _userRolesController.UnassignUserRoleBulk(itemId, accountIds, userRoleId);
        }

        public Task<UserRoleBulkCheckSummary> CheckUserRolesComplianceBulk(int itemId, List<int> accountIds)
        {
            return _userRolesController.CheckUserRolesComplianceBulk(itemId, accountIds);
        }

        public Task<UserRoleBulkFixPreview> PreviewFixUserRoleIssuesBulk(int itemId, List<int> accountIds)
        {
            return _userRolesController.PreviewFixUserRoleIssuesBulk(itemId, accountIds);
        }

        public Task<System.Collections.Generic.IList<UserRoleBulkResult>> FixUserRoleIssuesBulk(int itemId, List<int> accountIds, string[] excludedKinds, bool includeLicenses = false)
        {
            return _userRolesController.FixUserRoleIssuesBulk(itemId, accountIds, excludedKinds, includeLicenses);
        }

        public Task<System.Collections.Generic.IList<UserRoleBulkResult>> AssignUserRoleRecordOnly(int itemId, List<int> accountIds, int userRoleId)
        {
            return _userRolesController.AssignUserRoleRecordOnly(itemId, accountIds, userRoleId);
        }

        public UserRoleTemplate[] GetUserRoleTemplates(int userId)
        {
            return _userRolesController.GetUserRoleTemplates(userId);
        }

        public UserRoleTemplate GetUserRoleTemplate(int userId, int templateId)
        {
            return _userRolesController.GetUserRoleTemplate(userId, templateId);
        }

        public int AddOrUpdateUserRoleTemplate(int userId, UserRoleDefinition template)
        {
            return _userRolesController.AddOrUpdateUserRoleTemplate(userId, template);
        }

        public void RemoveUserRoleTemplate(int userId, int templateId)
        {
            _userRolesController.RemoveUserRoleTemplate(userId, templateId);
        }

        public UserRoleTemplateApplyResult ApplyUserRoleTemplate(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false)
        {
            return _userRolesController.ApplyUserRoleTemplate(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges);
        }

        public UserRoleTemplateApplyResult PreviewUserRoleTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false)
        {
            return _userRolesController.PreviewUserRoleTemplatePush(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations);
        }

        public UserRoleTemplatePushStatus StartUserRoleTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false, bool preview = false)
        {
            return _userRolesController.StartUserRoleTemplatePush(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges, preview);
        }

        public UserRoleTemplatePushStatus GetUserRoleTemplatePushStatus(int userId, string pushId)
        {
            return _userRolesController.GetUserRoleTemplatePushStatus(userId, pushId);
        }

        public UserRoleDefinition[] GetSelfServiceTemplatesForOrg(int itemId)
        {
            return _userRolesController.GetSelfServiceTemplatesForOrg(itemId);
        }

        public UserRoleTemplateResolveResult ResolveSelfServiceTemplateForOrg(int itemId, int templateId)
        {
            return _userRolesController.ResolveSelfServiceTemplateForOrg(itemId, templateId);
        }

        public UserRoleTemplateComparison GetUserRoleTemplateComparison(int itemId, int userRoleId)
        {
            return _userRolesController.GetUserRoleTemplateComparison(itemId, userRoleId);
        }

        public void DetachUserRoleFromTemplate(int itemId, int userRoleId)
        {
            _userRolesController.DetachUserRoleFromTemplate(itemId, userRoleId);
        }

        public void AdoptUserRoleTemplate(int itemId, int userRoleId, int templateId)
        {
            _userRolesController.AdoptUserRoleTemplate(itemId, userRoleId, templateId);
        }

        public UserRoleTemplateOrganization[] GetUserRoleTemplateOrganizations(int userId, int templateId)
        {
            return _userRolesController.GetUserRoleTemplateOrganizations(userId, templateId);
        }

        public UserRoleTemplateTargetOrganization[] GetUserRoleTemplateTargetOrganizations(int userId)
        {
            return _userRolesController.GetUserRoleTemplateTargetOrganizations(userId);
        }

        public int ScheduleOrgUserDeferredOnOff(int orgItemId, int accountId, DateTime scheduleDate, bool activate)
        {
            return _organizationController.ScheduleOrgUserDeferredOnOff(orgItemId, accountId, scheduleDate, activate);
        }

        public void CancelScheduledOrgUserDeferredOnOff(int accountId)
        {
            _organizationController.CancelScheduledOrgUserDeferredOnOff(accountId);
        }

        public ScheduleInfo GetScheduledOrgUserDeferredOnOff(int accountId)
        {
            return _organizationController.GetScheduledOrgUserDeferredOnOff(accountId);
        }

        public List<ScheduleInfo> GetAllOrgUserDeferredOnOffSchedules(int orgItemId)
        {
            return _organizationController.GetAllOrgUserDeferredOnOffSchedules(orgItemId);
        }

        public Task<PagedData<PendingActiveUserRequest>> GetPendingActiveUserRequests(int orgId, DataQueryOptions queryOptions)
        {
            return _organizationController.GetPendingActiveUserRequests(orgId, queryOptions);
        }

        public bool IsPendingActiveUserRequestsEnabled()
        {
            return _organizationController.IsPendingActiveUserRequestsEnabled();
        }

        public Task ApproveActiveUserRequest(int requestId)
        {
            return _organizationController.ApproveActiveUserRequest(requestId);
        }

        public Task RejectActiveUserRequest(int requestId, string rejectionReason)
        {
            return _organizationController.RejectActiveUserRequest(requestId, rejectionReason);
        }

        public Task<ActiveUserRequestDetails> GetActiveUserRequestById(int requestId)
        {
            return _organizationController.GetActiveUserRequestById(requestId);
        }

        public Task<Result<int>> AddCreateUserRequest(CreateActiveUserRequestData data)
        {
            return _organizationController.AddCreateUserRequest(data);
        }

        public CreateUserAutomationIntegrationRequiredFields GetCreateUserAutomationIntegrationRequiredFields(int orgId)
        {
            return _organizationController.GetCreateUserAutomationIntegrationRequiredFields(orgId);
        }

        public bool GetCreateUserAutoApprove(int orgId)
        {
            return _organizationController.GetCreateUserAutoApprove(orgId);
        }

        public string GetPasswordResetTokenUserName(Guid token)
        {
            return _organizationController.GetPasswordResetTokenUserName(token);
        }

        public AccessToken GetUserVerificationAccessToken(Guid token)
        {
            return _organizationController.GetUserVerificationAccessToken(token);
        }

        public ResultObject SendUserVerificationPinCodeSms(Guid token)
        {
            return _organizationController.SendUserVerificationPinCodeSms(token);
        }

        public bool CheckUserVerificationPinCode(Guid token, string code)
        {
            return _organizationController.CheckUserVerificationPinCode(token, code);
        }

        public void CreateUserVerification(Guid token, UserVerificationMethod verificationMethod, UserVerificationStatus status)
        {
            _organizationController.CreateUserVerification(token, verificationMethod, status);
        }

        public void SendUserVerificationNotificationEmail(Guid accessTokenId, bool isSuccess)
        {
            _organizationController.SendUserVerificationNotificationEmail(accessTokenId, isSuccess);
        }

        public void DeleteUserVerificationAccessToken(Guid accessToken)
        {
            _organizationController.DeleteUserVerificationAccessToken(accessToken);
        }

        public VerifiedIdPresentationInfo CreateVerifiedIdPresentationRequest(Guid token)
        {
            return _organizationController.CreateVerifiedIdPresentationRequest(token);
        }

        public VerifiedIdPresentationInfo GetVerifiedIdPresentationStatus(Guid token)
        {
            return _organizationController.GetVerifiedIdPresentationStatus(token);
        }

        public bool IsVerifiedIdAllowedForToken(Guid token)
        {
            return _organizationController.IsVerifiedIdAllowedForToken(token);
        }

        public OrganizationUser[] GetMigrationDestinationUsers(int orgItemId)
        {
            return _organizationController.GetMigrationDestinationUsers(orgItemId);
        }
    }
}
