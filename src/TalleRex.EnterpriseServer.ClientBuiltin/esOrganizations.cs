/*
 * Exposes a wide set of organization, user, domain, signature, location, service level, user role
 * and verification operations as task-returning methods by forwarding each call to the single
 * controller created in the constructor. Controller calls that return plain values go onto the
 * thread pool through Task.Run, and controller calls that already return tasks are awaited as they
 * are. Some members adapt types at the boundary: incoming arrays become lists before the call, and
 * returned sequences become arrays after it. Apart from the controller, the facade holds no state,
 * imposes no call order of its own and adds no validation, caching or retries, so every rule on
 * the inputs belongs to the controller.
 */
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

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Async facade over esOrganizationsController. Each member forwards its arguments to the
    /// controller method of the same name without the Async suffix. Synchronous controller calls
    /// run on the thread pool through Task.Run, and controller calls that already return a task are
    /// awaited directly. Exceptions thrown by the controller reach the caller when the returned
    /// task is awaited.
    /// </summary>
    public class esOrganizations
    {
        /// <summary>
        /// One controller instance per facade instance. It is built once in the constructor and
        /// shared by every call, so concurrent calls on the same facade use the same controller and
        /// the same security context.
        /// </summary>
        private readonly TalleRex.EnterpriseServer.Controllers.esOrganizationsController _base;

        /// <summary>
        /// Every dependency is handed straight to the controller. The facade keeps none of them and
        /// reads none of them, so the controller alone decides how each one is used.
        /// </summary>
        public esOrganizations(
            TalleRex.EnterpriseServer.Code.Common.SecurityContext securityContext,
            TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController organizationController,
            TalleRex.Base.Defer.Defer<TalleRex.EnterpriseServer.Code.Background.IBackgroundController> backgroundController,
            TalleRex.EnterpriseServer.Code.Google.IGoogleController googleController,
            TalleRex.EnterpriseServer.Code.HostedSolution.Managers.ILocationsReportService locationsReportService,
            TalleRex.EnterpriseServer.Code.HostedSolution.IOrgUsersAuthOtpService authOtpService,
            TalleRex.EnterpriseServer.Code.System.ISystemController systemController,
            TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles.IUserRolesController userRolesController)
        {
            // The controller is built here rather than injected, so its lifetime is tied to this
            // facade. Replacing or mocking it means changing this constructor.
            _base = new TalleRex.EnterpriseServer.Controllers.esOrganizationsController(
                securityContext,
                organizationController,
                backgroundController,
                googleController,
                locationsReportService,
                authOtpService,
                systemController,
                userRolesController);
        }

        /// <summary>
        /// Takes no arguments, so the controller decides the scope of the result. The array comes
        /// back as the controller produced it, with no copy and no null check. No await in this
        /// class uses ConfigureAwait(false), so when the caller has a synchronization context, each
        /// continuation resumes on it.
        /// </summary>
        public async Task<Organization[]> GetAllOrganizationsAsync()
        {
            // Task.Run moves the synchronous controller call off the caller's thread. The work
            // itself stays blocking and occupies a pool thread until it returns.
            return await Task.Run(() => _base.GetAllOrganizations());
        }

        /// <summary>
        /// userId is an int, so the lambda captures a fixed value at the call even though the
        /// controller reads it later on a pool thread. The array result is returned unchanged.
        /// </summary>
        public async Task<Organization[]> GetAllOrganizationsByUserIdAsync(int userId)
        {
            return await Task.Run(() => _base.GetAllOrganizationsByUserId(userId));
        }

        /// <summary>
        /// The data model is forwarded as given, and the int the controller returns is passed back
        /// without being checked or mapped. Any meaning of that int, such as an id or a status, is
        /// defined by the controller.
        /// </summary>
        public async Task<int> SetCreateNewUserTaskAsync(CreateUserTaskExecuteDataModel data)
        {
            return await Task.Run(() => _base.SetCreateNewUserTask(data));
        }

        /// <summary>
        /// createInRemoteAdDeviceId may be null and is forwarded as null. ToList builds a new list,
        /// so the controller cannot add to or remove from the caller's array through it, but the
        /// user objects in the list are the same instances.
        /// </summary>
        public async Task SetupRemoteAdMappingAsync(int? createInRemoteAdDeviceId, int itemId, int accountId, string passwordString, RemoteAdUser[] newRemoteAdMappedUsers, bool isRemoteAdAllowed)
        {
            // ToList runs inside the lambda. A null newRemoteAdMappedUsers therefore throws
            // ArgumentNullException on the pool thread, and the caller sees it when awaiting, not
            // at the call.
            await Task.Run(() => _base.SetupRemoteAdMapping(createInRemoteAdDeviceId, itemId, accountId, passwordString, newRemoteAdMappedUsers.ToList(), isRemoteAdAllowed));
        }

        /// <summary>
        /// Returns the controller's int result unchanged. externalEmail may be null or empty, and
        /// this method forwards it without trimming or checking its format.
        /// </summary>
        public async Task<int> SetUserExternalEmailAsync(int itemId, int accountId, string externalEmail)
        {
            return await Task.Run(() => _base.SetUserExternalEmail(itemId, accountId, externalEmail));
        }

        /// <summary>
        /// Both arguments go straight to the controller. The enum it returns is passed back as is,
        /// so an unknown address is reported only through whatever value or exception the
        /// controller produces.
        /// </summary>
        public async Task<ExchangeAccountType> GetExchangeAccountTypeByEmailAsync(int itemId, string emailAddress)
        {
            return await Task.Run(() => _base.GetExchangeAccountTypeByEmail(itemId, emailAddress));
        }

        /// <summary>
        /// The lookup is by address alone, with no organization id to narrow it. A null result from
        /// the controller reaches the caller as null, not as an exception.
        /// </summary>
        public async Task<OrganizationUser> GetAccountByEmailAsync(string email)
        {
            return await Task.Run(() => _base.GetAccountByEmail(email));
        }

        /// <summary>
        /// The int id is forwarded without a range check, and the result is not checked for null,
        /// so a missing account shows up as whatever the controller returns.
        /// </summary>
        public async Task<OrganizationUser> GetAccountByIdAsync(int id)
        {
            return await Task.Run(() => _base.GetAccountById(id));
        }

        /// <summary>
        /// Two adjacent int ids are forwarded in customer-then-user order. Because both are int,
        /// swapping them would still compile, so the order must match the controller's.
        /// </summary>
        public async Task<bool> CheckIfUserIsPAMAuthorizerAsync(int customerId, int userId)
        {
            return await Task.Run(() => _base.CheckIfUserIsPAMAuthorizer(customerId, userId));
        }

        /// <summary>
        /// The request data object is handed to the controller as given. The result object comes
        /// back without inspection, so the caller must read success or failure from it.
        /// </summary>
        public async Task<CreatePamRequestResult> CreatePrivilegedAccessManagementRequestAsync(CreatePAMRequestData requestData)
        {
            return await Task.Run(() => _base.CreatePrivilegedAccessManagementRequest(requestData));
        }

        /// <summary>
        /// The Guid is copied into the closure when the method is called and forwarded unchanged.
        /// The data object returned by the controller reaches the caller without reshaping.
        /// </summary>
        public async Task<PrivilegedAccessManagementRequestData> GetPrivilegedAccessManagementRequestDataAsync(Guid accessToken)
        {
            return await Task.Run(() => _base.GetPrivilegedAccessManagementRequestData(accessToken));
        }

        /// <summary>
        /// This lookup is keyed by an int user id rather than by the Guid token used by the request
        /// lookup above, so the two cannot be swapped at a call site.
        /// </summary>
        public async Task<PrivilegedAccessManagementUserData> GetPrivilegedAccessManagementUserDataAsync(int accessUserId)
        {
            return await Task.Run(() => _base.GetPrivilegedAccessManagementUserData(accessUserId));
        }

        /// <summary>
        /// Takes no parameters, so whatever selects the returned data is decided inside the
        /// controller, through its own context.
        /// </summary>
        public async Task<PamResponseData> GetPamResponseDataAsync()
        {
            return await Task.Run(() => _base.GetPamResponseData());
        }

        /// <summary>
        /// Six values pass through in the same positional order. comment and ipAddress are adjacent
        /// strings, and timeToLeave is forwarded as the raw int with no unit conversion here.
        /// </summary>
        public async Task<int> EvaluateUserPermissionsToPAMAsync(Guid accessToken, bool isApproved, string comment, int updatedBy, int timeToLeave, string ipAddress)
        {
            return await Task.Run(() => _base.EvaluateUserPermissionsToPAM(accessToken, isApproved, comment, updatedBy, timeToLeave, ipAddress));
        }

        /// <summary>
        /// accessUserId, groupId and updatedBy are three adjacent ints, so a swapped argument would
        /// compile without warning. The int result is returned unchanged.
        /// </summary>
        public async Task<int> RemoveUserPermissionsToPAMAsync(int accessUserId, int groupId, int updatedBy)
        {
            return await Task.Run(() => _base.RemoveUserPermissionsToPAM(accessUserId, groupId, updatedBy));
        }

        /// <summary>
        /// Revokes by token. revokedBy is forwarded as an int with no check that it names an
        /// existing user, and the int result comes back unchanged.
        /// </summary>
        public async Task<int> RevokePamAccessAsync(Guid accessToken, int revokedBy)
        {
            return await Task.Run(() => _base.RevokePamAccess(accessToken, revokedBy));
        }

        /// <summary>
        /// Returns only completion. Because there is no result value, a failure can reach the
        /// caller only as an exception when the task is awaited.
        /// </summary>
        public async Task SetPamCurrentAccessStatusRevokedAsync(int requestId, int updatedBy)
        {
            await Task.Run(() => _base.SetPamCurrentAccessStatusRevoked(requestId, updatedBy));
        }

        /// <summary>
        /// accessItemId is a string, and accessItemType tells the controller how to read it. The
        /// enum result describing the removal is returned unchanged.
        /// </summary>
        public async Task<EntraAccessAssignmentRemovingType> RemoveUserEntraAccessAssignmentAsync(int accessUserId, string accessItemId, int pamRequestId, int updatedBy, PimAccessItemType accessItemType)
        {
            return await Task.Run(() => _base.RemoveUserEntraAccessAssignment(accessUserId, accessItemId, pamRequestId, updatedBy, accessItemType));
        }


        /// <summary>
        /// Same argument pair as the SMS variant below. Both return the controller's int unchanged,
        /// and neither checks the token or the user here.
        /// </summary>
        public async Task<int> SendPrivilegedAccessCreationConfirmEmailAsync(Guid accessTokenGuid, int userId)
        {
            return await Task.Run(() => _base.SendPrivilegedAccessCreationConfirmEmail(accessTokenGuid, userId));
        }

        /// <summary>
        /// Same Guid and user id pair as the email variant above, sent to a separate controller
        /// method. The int result is passed back unchanged.
        /// </summary>
        public async Task<int> SendPrivilegedAccessCreationConfirmSmsAsync(Guid accessTokenGuid, int userId)
        {
            return await Task.Run(() => _base.SendPrivilegedAccessCreationConfirmSms(accessTokenGuid, userId));
        }

        /// <summary>
        /// userSamAccountName defaults to null. C# binds optional values where the call is
        /// compiled, so changing this default only affects callers after they are rebuilt.
        /// </summary>
        public async Task<bool> CheckPhoneNumberIsInUseAsync(int itemId, string phoneNumber, string userSamAccountName = null)
        {
            return await Task.Run(() => _base.CheckPhoneNumberIsInUse(itemId, phoneNumber, userSamAccountName));
        }

        /// <summary>
        /// System.Guid is the same type as the Guid used by other members. The item id and token
        /// are forwarded, and only completion comes back.
        /// </summary>
        public async Task DeletePasswordresetAccessTokenAsync(int itemId, System.Guid accessToken)
        {
            await Task.Run(() => _base.DeletePasswordresetAccessToken(itemId, accessToken));
        }

        /// <summary>
        /// response is stored by the controller as given. This method neither trims it nor limits
        /// its length, and it returns only completion.
        /// </summary>
        public async Task SetAccessTokenResponseAsync(int itemId, System.Guid accessToken, string response)
        {
            await Task.Run(() => _base.SetAccessTokenResponse(itemId, accessToken, response));
        }

        /// <summary>
        /// A token that does not exist is reported however the controller chooses, as null or as an
        /// exception, because this method adds no check.
        /// </summary>
        public async Task<AccessToken> GetPasswordresetAccessTokenAsync(int itemId, System.Guid token)
        {
            return await Task.Run(() => _base.GetPasswordresetAccessToken(itemId, token));
        }

        /// <summary>
        /// settings goes to the controller as the object the caller passed. The int result is
        /// returned unchanged and is the only outcome this method reports.
        /// </summary>
        public async Task<int> UpdateOrganizationGeneralSettingsAsync(int itemId, OrganizationGeneralSettings settings)
        {
            return await Task.Run(() => _base.UpdateOrganizationGeneralSettings(itemId, settings));
        }

        /// <summary>
        /// Read side of the general settings update above. The settings object is returned as the
        /// controller builds it, including null.
        /// </summary>
        public async Task<OrganizationGeneralSettings> GetOrganizationGeneralSettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationGeneralSettings(itemId));
        }

        /// <summary>
        /// Keyed by the destination organization's item id. The name string is returned as is, so
        /// null or empty values reach the caller unchanged.
        /// </summary>
        public async Task<string> GetMigrationSourceOrganizationNameAsync(int destinationOrgItemId)
        {
            return await Task.Run(() => _base.GetMigrationSourceOrganizationName(destinationOrgItemId));
        }

        /// <summary>
        /// Write side of the settings that the two getters below read. Only completion is returned,
        /// so errors surface as exceptions on await.
        /// </summary>
        public async Task UpdateOrganizationO365SettingsAsync(int itemId, OrganizationO365Settings settings)
        {
            await Task.Run(() => _base.UpdateOrganizationO365Settings(itemId, settings));
        }

        /// <summary>
        /// Has the same signature and return type as the next method. The facade forwards both the
        /// same way, so the choice of data source is made by the controller.
        /// </summary>
        public async Task<OrganizationO365Settings> GetOrganizationO365SettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationO365Settings(itemId));
        }

        /// <summary>
        /// Handled by the facade exactly like the method above. Any difference in freshness or
        /// source comes from the controller method it calls.
        /// </summary>
        public async Task<OrganizationO365Settings> GetOrganizationO365SettingsWithoutCacheAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationO365SettingsWithoutCache(itemId));
        }

        /// <summary>
        /// The result is nullable and null is passed through, so callers must handle the case where
        /// the controller has no id for the item.
        /// </summary>
        public async Task<Guid?> GetOrganizationO365TenantIdAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationO365TenantId(itemId));
        }

        /// <summary>
        /// Returns the controller's info object for the item without reshaping it. A null result is
        /// not replaced with a default.
        /// </summary>
        public async Task<OrganizationO365TenantInfo> GetOrganizationO365TenantInfoAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationO365TenantInfo(itemId));
        }

        /// <summary>
        /// Returns only completion. An exception from the controller faults the returned task
        /// instead of being caught or translated here.
        /// </summary>
        public async Task UpdateOrganizationPasswordSettingsAsync(int itemId, OrganizationPasswordSettings settings)
        {
            await Task.Run(() => _base.UpdateOrganizationPasswordSettings(itemId, settings));
        }

        /// <summary>
        /// orgItemId and signatureId are adjacent ints, so their order must match the controller's
        /// or the call will quietly query the wrong records.
        /// </summary>
        public async Task<int[]> GetOrganizationAccountsBySignatureIdAsync(int orgItemId, int signatureId)
        {
            // Called without Task.Run because this controller method already returns a task.
            // Wrapping it again would only add a pool hop.
            return await _base.GetOrganizationAccountsBySignatureId(orgItemId, signatureId);
        }

        /// <summary>
        /// accountIds is forwarded as the same array, without a copy. Because the controller call
        /// is asynchronous, changing the array before the task completes could change what the
        /// controller reads.
        /// </summary>
        public async Task UpdateEmailSignatureAccountsAsync(int orgItemId, int signatureId, int[] accountIds)
        {
            await _base.UpdateEmailSignatureAccounts(orgItemId, signatureId, accountIds);
        }

        /// <summary>
        /// Awaited directly. The array the controller returns reaches the caller without conversion
        /// or copying.
        /// </summary>
        public async Task<EmailSignatureGroupAccount[]> GetEmailSignatureGroupAccountsAsync(int orgItemId, int signatureId)
        {
            return await _base.GetEmailSignatureGroupAccounts(orgItemId, signatureId);
        }

        /// <summary>
        /// Same shape as the signature lookup above, but keyed by disclaimer id. Both ids are ints
        /// in organization-then-disclaimer order.
        /// </summary>
        public async Task<int[]> GetOrganizationAccountsByDisclaimerIdAsync(int orgItemId, int disclaimerId)
        {
            return await _base.GetOrganizationAccountsByDisclaimerId(orgItemId, disclaimerId);
        }

        /// <summary>
        /// Needs only the organization id. The ids come back as the controller's array, passed
        /// through without a copy.
        /// </summary>
        public async Task<int[]> GetOrganizationAccountsWithDisclaimerAsync(int orgItemId)
        {
            return await _base.GetOrganizationAccountsWithDisclaimer(orgItemId);
        }

        /// <summary>
        /// actionType and initialContent are forwarded for the controller to record. initialContent
        /// may be null or empty, and nothing is returned.
        /// </summary>
        public async Task SetUserNoteLoggingAsync(int orgItemId, int accountId, int noteId, ObjectAuditLogActionType actionType, string initialContent)
        {
            await Task.Run(() => _base.SetUserNoteLogging(orgItemId, accountId, noteId, actionType, initialContent));
        }

        /// <summary>
        /// Takes no arguments. The settings object comes straight from the controller and is not
        /// checked for null.
        /// </summary>
        public async Task<SystemSettings> GetWebDavSystemSettingsAsync()
        {
            return await Task.Run(() => _base.GetWebDavSystemSettings());
        }

        /// <summary>
        /// Takes no item id, so the controller decides the scope of the repair. The returned
        /// strings are passed back in the controller's array.
        /// </summary>
        public async Task<string[]> RepairOrganizationsPasswordSettingsAsync()
        {
            return await Task.Run(() => _base.RepairOrganizationsPasswordSettings());
        }

        /// <summary>
        /// Read side of UpdateOrganizationPasswordSettingsAsync. The object is returned as the
        /// controller gives it, including null.
        /// </summary>
        public async Task<OrganizationPasswordSettings> GetOrganizationPasswordSettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationPasswordSettings(itemId));
        }

        /// <summary>
        /// orgId here is a string identifier, unlike the int item ids most members take. It is
        /// forwarded without trimming or case changes.
        /// </summary>
        public async Task<bool> CheckOrgIdExistsAsync(string orgId)
        {
            return await Task.Run(() => _base.CheckOrgIdExists(orgId));
        }

        /// <summary>
        /// organizationID, organizationName and domainName are three adjacent strings, so their
        /// order must match the controller's. orgServiceLevelId may be null and is forwarded as
        /// null, and the new int comes from the controller.
        /// </summary>
        public async Task<int> CreateOrganizationAsync(int packageId, string organizationID, string organizationName, string domainName, int? orgServiceLevelId)
        {
            return await Task.Run(() => _base.CreateOrganization(packageId, organizationID, organizationName, domainName, orgServiceLevelId));
        }

        /// <summary>
        /// startRow and maximumRows go straight through: startRow 20 with maximumRows 10 reaches
        /// the controller as 20 and 10, with no page arithmetic here. The filter and sort strings
        /// are forwarded raw, and the DataSet comes back untouched.
        /// </summary>
        public async Task<DataSet> GetRawOrganizationsPagedAsync(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRawOrganizationsPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        /// <summary>
        /// recursive is only forwarded. How it widens the set of organizations is decided by the
        /// controller.
        /// </summary>
        public async Task<Organization[]> GetOrganizationsAsync(int packageId, bool recursive)
        {
            // ToArray turns whatever sequence the controller returns into the array this API
            // exposes. If the controller returns null, ToArray throws ArgumentNullException
            // instead of passing the null on.
            return (await Task.Run(() => _base.GetOrganizations(packageId, recursive))).ToArray();
        }

        /// <summary>
        /// Takes no arguments. The result is copied into a new array after the pool task finishes,
        /// so the caller never holds the controller's own collection.
        /// </summary>
        public async Task<Organization[]> GetOrganizationsDevicesAsync()
        {
            return (await Task.Run(() => _base.GetOrganizationsDevices())).ToArray();
        }

        /// <summary>
        /// Result is copied into a new array after the pool task completes. A null from the
        /// controller therefore fails on ToArray, not on the caller's first use.
        /// </summary>
        public async Task<Organization[]> GetCloudFoldersOrganizationsByUserIdAsync(int userId)
        {
            return (await Task.Run(() => _base.GetCloudFoldersOrganizationsByUserId(userId))).ToArray();
        }

        /// <summary>
        /// Two copies happen: the input array becomes a list before the call, and the result
        /// becomes an array after it. Neither copy is deep, so both sides share the element
        /// objects.
        /// </summary>
        public async Task<Organization[]> GetCloudFoldersOrganizationsByUsersAsync(UserInfo[] users)
        {
            // The users array is copied to a list for the controller. A null array throws
            // ArgumentNullException inside the task, and so does a null result when ToArray runs
            // on it.
            return (await Task.Run(() => _base.GetCloudFoldersOrganizationsByUsers(users.ToList()))).ToArray();
        }

        /// <summary>
        /// Takes a string id, not the int item id that GetOrganizationAsync uses. A null result
        /// passes straight through.
        /// </summary>
        public async Task<Organization> GetOrganizationByIdAsync(string organizationId)
        {
            return await Task.Run(() => _base.GetOrganizationById(organizationId));
        }

        /// <summary>
        /// pmm, emailMode and signup are three adjacent bools, so a swapped argument would compile.
        /// They must stay in the controller's order.
        /// </summary>
        public async Task<UserSummaryLetter> GetOrganizationUserSummuryLetterAsync(int itemId, int accountId, bool pmm, bool emailMode, bool signup)
        {
            return await Task.Run(() => _base.GetOrganizationUserSummuryLetter(itemId, accountId, pmm, emailMode, signup));
        }

        /// <summary>
        /// to and cc are adjacent strings forwarded in that order. The int result is returned
        /// unchanged.
        /// </summary>
        public async Task<int> SendOrganizationUserSummuryLetterAsync(int itemId, int accountId, bool signup, string to, string cc)
        {
            return await Task.Run(() => _base.SendOrganizationUserSummuryLetter(itemId, accountId, signup, to, cc));
        }

        /// <summary>
        /// The bool flag is forwarded as given alongside the item id. The int result is whatever
        /// the controller reports for the delete.
        /// </summary>
        public async Task<int> DeleteOrganizationAsync(int itemId, bool leaveUsersInO365)
        {
            return await Task.Run(() => _base.DeleteOrganization(itemId, leaveUsersInO365));
        }

        /// <summary>
        /// Has the same signature and return type as the next method and differs only in which
        /// controller method it calls.
        /// </summary>
        public async Task<OrganizationStatistics> GetOrganizationStatisticsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationStatistics(itemId));
        }

        /// <summary>
        /// Forwarded by the facade exactly like the method above, so any difference in scope or
        /// content comes from the controller.
        /// </summary>
        public async Task<OrganizationStatistics> GetOrganizationStatisticsByOrganizationAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationStatisticsByOrganization(itemId));
        }

        /// <summary>
        /// Single lookup by int item id. A missing organization surfaces however the controller
        /// reports it, null or an exception.
        /// </summary>
        public async Task<Organization> GetOrganizationAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganization(itemId));
        }

        /// <summary>
        /// itemIds is captured by reference, so the controller reads the caller's array when the
        /// pool task runs. The result array is not copied.
        /// </summary>
        public async Task<Organization[]> GetOrganizationsByIdsAsync(int[] itemIds)
        {
            return await Task.Run(() => _base.GetOrganizationsByIds(itemIds));
        }

        /// <summary>
        /// Batch counterpart of the single statistics calls. itemIds behaves the same way, and the
        /// result array comes back unchanged.
        /// </summary>
        public async Task<OrganizationStatisticsByOrg[]> GetOrganizationStatisticsByOrgsAsync(int[] itemIds)
        {
            return await Task.Run(() => _base.GetOrganizationStatisticsByOrgs(itemIds));
        }

        /// <summary>
        /// Returns the name string unchanged, including null or empty values, so display code must
        /// handle both.
        /// </summary>
        public async Task<string> GetOrganizationNameAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationName(itemId));
        }

        /// <summary>
        /// The int id returned is passed back without a check for a not-found value. Any sentinel
        /// the controller uses reaches the caller as is.
        /// </summary>
        public async Task<int> GetAccountIdByUserPrincipalNameAsync(int itemId, string userPrincipalName)
        {
            return await Task.Run(() => _base.GetAccountIdByUserPrincipalName(itemId, userPrincipalName));
        }

        /// <summary>
        /// The new default id comes before the current one. Both are ints, so swapping them would
        /// compile but reverse the change.
        /// </summary>
        public async Task SetDefaultOrganizationAsync(int newDefaultOrganizationId, int currentDefaultOrganizationId)
        {
            await Task.Run(() => _base.SetDefaultOrganization(newDefaultOrganizationId, currentDefaultOrganizationId));
        }

        /// <summary>
        /// Takes the same arguments as GetUserGeneralSettingsAsync further down. The facade adds
        /// nothing, so the extra data comes entirely from the controller.
        /// </summary>
        public async Task<OrganizationUser> GetUserGeneralSettingsWithExtraDataAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetUserGeneralSettingsWithExtraData(itemId, accountId));
        }

        /// <summary>
        /// phoneTo defaults to null and is forwarded as null when omitted. Choosing a number in
        /// that case is left to the controller, and the ResultObject reports the outcome.
        /// </summary>
        public async Task<ResultObject> SendResetUserPasswordLinkSmsAsync(int itemId, int accountId, string reason, string phoneTo = null)
        {
            return await Task.Run(() => _base.SendResetUserPasswordLinkSms(itemId, accountId, reason, phoneTo));
        }

        /// <summary>
        /// Unlike the reset-link variant above, phoneTo has no default and must be passed, even if
        /// its value is null.
        /// </summary>
        public async Task<ResultObject> SendUserPasswordRequestSmsAsync(int itemId, int accountId, string reason, string phoneTo)
        {
            return await Task.Run(() => _base.SendUserPasswordRequestSms(itemId, accountId, reason, phoneTo));
        }

        /// <summary>
        /// allowVerifiedId defaults to false and follows enableSmsVerification. Both are bools, so
        /// their order must match the controller's.
        /// </summary>
        public async Task<ResultObject> SendUserVerificationSmsAsync(int itemId, int accountId, string reason, string phoneTo, bool enableSmsVerification, bool allowVerifiedId = false)
        {
            return await Task.Run(() => _base.SendUserVerificationSms(itemId, accountId, reason, phoneTo, enableSmsVerification, allowVerifiedId));
        }

        /// <summary>
        /// Email counterpart of the SMS request above. It returns only completion rather than a
        /// ResultObject, so failures show up only as exceptions.
        /// </summary>
        public async Task SendUserPasswordRequestEmailAsync(int itemId, int accountId, string reason, string mailTo)
        {
            await Task.Run(() => _base.SendUserPasswordRequestEmail(itemId, accountId, reason, mailTo));
        }

        /// <summary>
        /// login and ip are forwarded as plain strings without checks, and nothing is returned.
        /// </summary>
        public async Task SendLoginFailEmailNotificationAsync(string login, string ip)
        {
            await Task.Run(() => _base.SendLoginFailEmailNotification(login, ip));
        }

        /// <summary>
        /// Same argument pair as the failure notice above, sent to a separate controller method.
        /// </summary>
        public async Task SendLoginSuccessEmailNotificationAsync(string login, string ip)
        {
            await Task.Run(() => _base.SendLoginSuccessEmailNotification(login, ip));
        }

        /// <summary>
        /// Returns the organizations for one service id as the controller's array, with no
        /// conversion.
        /// </summary>
        public async Task<Organization[]> GetOrganizationsByServiceIdAsync(int serviceId)
        {
            return await Task.Run(() => _base.GetOrganizationsByServiceId(serviceId));
        }

        /// <summary>
        /// serviceId is the only input. The bool answer comes straight from the controller.
        /// </summary>
        public async Task<bool> CheckRequiredManagerAsync(int serviceId)
        {
            return await Task.Run(() => _base.CheckRequiredManager(serviceId));
        }

        /// <summary>
        /// domainName is neither trimmed nor lower-cased here, so whether the controller treats two
        /// spellings as the same domain is its own decision. The int result is returned unchanged.
        /// </summary>
        public async Task<int> AddOrganizationDomainAsync(int itemId, string domainName)
        {
            return await Task.Run(() => _base.AddOrganizationDomain(itemId, domainName));
        }

        /// <summary>
        /// newDomainType is forwarded as is. C# enums accept any underlying number, so an undefined
        /// value would also reach the controller.
        /// </summary>
        public async Task<int> ChangeOrganizationDomainTypeAsync(int itemId, int domainId, ExchangeAcceptedDomainType newDomainType)
        {
            return await Task.Run(() => _base.ChangeOrganizationDomainType(itemId, domainId, newDomainType));
        }

        /// <summary>
        /// The array handed back is a new copy, so callers can change it without touching the
        /// controller's collection.
        /// </summary>
        public async Task<OrganizationDomainName[]> GetOrganizationDomainsAsync(int itemId)
        {
            // Same conversion as the other list-returning calls. A null domain list from the
            // controller surfaces as ArgumentNullException, not as a null array.
            return (await Task.Run(() => _base.GetOrganizationDomains(itemId))).ToArray();
        }

        /// <summary>
        /// Returns one domain object for the item, or whatever the controller yields when there is
        /// none.
        /// </summary>
        public async Task<OrganizationDomainName> GetOrganizationOnMicrosoftComDomainAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationOnMicrosoftComDomain(itemId));
        }

        /// <summary>
        /// Both ids are ints forwarded in item-then-domain order, like the other single-domain
        /// calls.
        /// </summary>
        public async Task<OrganizationDomainName> GetOrganizationDomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.GetOrganizationDomain(itemId, domainId));
        }

        /// <summary>
        /// Takes the same arguments as the plain domain lookup above. The comparing step is done
        /// entirely in the controller.
        /// </summary>
        public async Task<OrganizationDomainName> GetOrganizationDomainWithComparingAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.GetOrganizationDomainWithComparing(itemId, domainId));
        }

        /// <summary>
        /// This method forwards the delete at once. Callers that need to know whether the domain is
        /// in use can first call CheckDomainUsedByHostedOrganizationAsync.
        /// </summary>
        public async Task<int> DeleteOrganizationDomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.DeleteOrganizationDomain(itemId, domainId));
        }

        /// <summary>
        /// Item id then domain id, as in the other domain calls. The int result is passed back
        /// unchanged.
        /// </summary>
        public async Task<int> SetOrganizationDefaultDomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.SetOrganizationDefaultDomain(itemId, domainId));
        }

        /// <summary>
        /// Looks up objects by domain name string rather than by domain id. The DataSet is passed
        /// back untouched.
        /// </summary>
        public async Task<DataSet> GetOrganizationObjectsByDomainAsync(int itemId, string domainName)
        {
            return await Task.Run(() => _base.GetOrganizationObjectsByDomain(itemId, domainName));
        }

        /// <summary>
        /// Checks a single domain by id. The bool comes from the controller.
        /// </summary>
        public async Task<bool> CheckDomainUsedByHostedOrganizationAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.CheckDomainUsedByHostedOrganization(itemId, domainId));
        }

        /// <summary>
        /// Checks several domains by name. The returned strings are the controller's array, passed
        /// back without conversion.
        /// </summary>
        public async Task<string[]> CheckDomainsUsedByHostedOrganizationAsync(int itemId, string[] domainNames)
        {
            return await Task.Run(() => _base.CheckDomainsUsedByHostedOrganization(itemId, domainNames));
        }

        /// <summary>
        /// Forwards thirteen positional arguments with long runs of strings and bools. Their order
        /// must match the controller exactly, because swaps compile. deviceProfileOverride may be
        /// null, and the int result is the controller's.
        /// </summary>
        public async Task<int> CreateUserAsync(int itemId, string displayName, string name, string domain, string password, string alternateEmail, string subscriberNumber, bool enabled, bool sendNotification, string to, bool isO365Account, string twoFactorProvider, int? deviceProfileOverride)
        {
            return await Task.Run(() => _base.CreateUser(itemId, displayName, name, domain, password, alternateEmail, subscriberNumber, enabled, sendNotification, to, isO365Account, twoFactorProvider, deviceProfileOverride));
        }

        /// <summary>
        /// exclude is forwarded as given. The method returns only completion.
        /// </summary>
        public async Task SetAccountBlockingExcludingAsync(int accountId, bool exclude)
        {
            await Task.Run(() => _base.SetAccountBlockingExcluding(accountId, exclude));
        }

        /// <summary>
        /// Read side of the setter above. The bool is returned as the controller reports it.
        /// </summary>
        public async Task<bool> GetAccountBlockingExcludingAsync(int accountId)
        {
            return await Task.Run(() => _base.GetAccountBlockingExcluding(accountId));
        }

        /// <summary>
        /// destinationAccountId may be null and is then forwarded as null rather than replaced by a
        /// default, so passing null is how a caller sends no destination.
        /// </summary>
        public async Task SetMigrationDestinationAccountIdAsync(int accountId, int? destinationAccountId)
        {
            await Task.Run(() => _base.SetMigrationDestinationAccountId(accountId, destinationAccountId));
        }

        /// <summary>
        /// The result is nullable and comes back as null when the controller has no value.
        /// </summary>
        public async Task<int?> GetMigrationDestinationAccountIdAsync(int accountId)
        {
            return await Task.Run(() => _base.GetMigrationDestinationAccountId(accountId));
        }

        /// <summary>
        /// Returns the controller's string, including null, without checks.
        /// </summary>
        public async Task<string> GetMigrationDestinationUpnAsync(int accountId)
        {
            return await Task.Run(() => _base.GetMigrationDestinationUpn(accountId));
        }

        /// <summary>
        /// Takes the account id first and the item id second, the reverse of most user calls. Both
        /// are ints, so a swap would compile.
        /// </summary>
        public async Task RenewPasswordForUserAsync(int accountId, int itemId)
        {
            await Task.Run(() => _base.RenewPasswordForUser(accountId, itemId));
        }

        /// <summary>
        /// upn and password are adjacent strings. The password is passed through untouched and
        /// never kept by this class.
        /// </summary>
        public async Task SetUserPasswordAutorenewedAsync(int itemId, string upn, string password)
        {
            await Task.Run(() => _base.SetUserPasswordAutorenewed(itemId, upn, password));
        }

        /// <summary>
        /// Forwards seven arguments in order, including four adjacent strings. The int result is
        /// returned unchanged.
        /// </summary>
        public async Task<int> MoveUserAnotherOrganizationAsync(int oldItemId, int destinationItemID, int accountId, string displayName, string accountName, string domainName, string password)
        {
            return await Task.Run(() => _base.MoveUserAnotherOrganization(oldItemId, destinationItemID, accountId, displayName, accountName, domainName, password));
        }

        /// <summary>
        /// accountName, displayName, name, domain, password and subscriberNumber are six adjacent
        /// strings, so their order must match the controller's.
        /// </summary>
        public async Task<int> ImportUserAsync(int itemId, string accountName, string displayName, string name, string domain, string password, string subscriberNumber)
        {
            return await Task.Run(() => _base.ImportUser(itemId, accountName, displayName, name, domain, password, subscriberNumber));
        }

        /// <summary>
        /// dataQueryOptions is forwarded as the caller's object. Its paging and filter settings are
        /// applied by the controller.
        /// </summary>
        public async Task<OrganizationDeletedUsersPaged> GetOrganizationDeletedUsersPagedAsync(int itemId, DataQueryOptions dataQueryOptions)
        {
            return await Task.Run(() => _base.GetOrganizationDeletedUsersPaged(itemId, dataQueryOptions));
        }

        /// <summary>
        /// Reads a single deleted user by item id and account id. A missing record is reported
        /// however the controller chooses.
        /// </summary>
        public async Task<OrganizationDeletedUser> GetOrganizationDeletedUserAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetOrganizationDeletedUser(itemId, accountId));
        }

        /// <summary>
        /// Returns the controller's bool. Nothing here caches it, so each call asks the controller
        /// again.
        /// </summary>
        public async Task<bool> IsUserRestorableFromAzureRecycleBinAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.IsUserRestorableFromAzureRecycleBin(itemId, accountId));
        }

        /// <summary>
        /// Hands the restore model to the controller. The int returned is passed back unchanged.
        /// </summary>
        public async Task<int> SetRestoredUserAsync(RestoreUserTaskExecuteDataModel data)
        {
            return await Task.Run(() => _base.SetRestoredUser(data));
        }

        /// <summary>
        /// Looks up the restore task for an account. A null result passes through when the
        /// controller has none.
        /// </summary>
        public async Task<BackgroundTask> GetRestoreUserTaskAsync(int accountId)
        {
            return await Task.Run(() => _base.GetRestoreUserTask(accountId));
        }

        /// <summary>
        /// Result is copied to an array after the pool task completes. A null result throws
        /// ArgumentNullException from ToArray.
        /// </summary>
        public async Task<LicenseRestoreMatch[]> MatchLicensesForRestoreAsync(int itemId, int accountId)
        {
            return (await Task.Run(() => _base.MatchLicensesForRestore(itemId, accountId))).ToArray();
        }

        /// <summary>
        /// organizationUsers is a string array forwarded as the same reference. userStatus and
        /// userStatusParam are separate int and string filters passed through unchanged.
        /// </summary>
        public async Task<OrganizationUsersPaged> GetOrganizationUsersPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam)
        {
            // The paged user queries from here on are awaited directly because the controller
            // versions are already asynchronous. startRow and maximumRows are passed through
            // unchanged, and no range check happens at this level.
            return await _base.GetOrganizationUsersPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers, userStatusParam);
        }

        /// <summary>
        /// Takes the same arguments as the paged query above plus jobTitle and department at the
        /// end. The id array is named organizationUserIds but sits in the same position.
        /// </summary>
        public async Task<OrganizationUsersPaged> GetOrganizationUsersPagedSimpleAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUserIds, string userStatusParam, string jobTitle, string department)
        {
            return await _base.GetOrganizationUsersPagedSimple(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUserIds, userStatusParam, jobTitle, department);
        }

        /// <summary>
        /// Summaries counterpart of the paged user query, with the same ten arguments in the same
        /// order.
        /// </summary>
        public async Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam)
        {
            return await _base.GetOrganizationUserSummariesPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers, userStatusParam);
        }

        /// <summary>
        /// facets is forwarded as the same array. The facet object comes straight from the
        /// controller.
        /// </summary>
        public async Task<OrganizationUserFacets> GetUserFacetsAsync(int itemId, int organizationLocationId, string[] facets)
        {
            return await _base.GetUserFacets(itemId, organizationLocationId, facets);
        }

        /// <summary>
        /// accountIds reaches the controller as the caller's array. An empty or null array is
        /// handled there, not here.
        /// </summary>
        public async Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesByIdsAsync(int itemId, int[] accountIds)
        {
            return await _base.GetOrganizationUserSummariesByIds(itemId, accountIds);
        }

        /// <summary>
        /// Unlike the neighbouring summary queries, this call is wrapped in Task.Run instead of
        /// being awaited directly, so the controller call starts on a pool thread.
        /// </summary>
        public async Task<OrganizationUserSummary[]> GetOrganizationUserSummariesByUpnsAsync(string[] userPrincipalNames)
        {
            return await Task.Run(() => _base.GetOrganizationUserSummariesByUpns(userPrincipalNames));
        }

        /// <summary>
        /// fields and expandManager shape the projection inside the controller. The facade forwards
        /// them without checks.
        /// </summary>
        public async Task<OrganizationUserProjectionsPaged> GetOrganizationUserProjectionsPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, string[] fields, bool expandManager)
        {
            return await _base.GetOrganizationUserProjectionsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, fields, expandManager);
        }

        /// <summary>
        /// startRow and maximumRows come after criteria here, whereas in the earlier paged calls
        /// they come before organizationLocationId.
        /// </summary>
        public async Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesByCriteriaAsync(int itemId, int organizationLocationId, UserAdvancedCriteria criteria, int startRow, int maximumRows)
        {
            return await _base.GetOrganizationUserSummariesByCriteria(itemId, organizationLocationId, criteria, startRow, maximumRows);
        }

        /// <summary>
        /// Spans several organizations through orgItemIds instead of one item id. The array is
        /// forwarded without a copy.
        /// </summary>
        public async Task<OrganizationUserSummariesPaged> GetOrganizationUserSummariesAcrossOrgsAsync(int[] orgItemIds, UserAdvancedCriteria criteria, int startRow, int maximumRows)
        {
            return await _base.GetOrganizationUserSummariesAcrossOrgs(orgItemIds, criteria, startRow, maximumRows);
        }

        /// <summary>
        /// include is a string array forwarded as given. The result type differs from the other
        /// summary queries, so callers cannot share handling code.
        /// </summary>
        public async Task<OrganizationUserIncludesPaged> GetOrganizationUserSummariesWithIncludesAsync(int itemId, int organizationLocationId, string[] include, int startRow, int maximumRows)
        {
            return await _base.GetOrganizationUserSummariesWithIncludes(itemId, organizationLocationId, include, startRow, maximumRows);
        }

        /// <summary>
        /// orgItemIds, fields and include are arrays forwarded by reference, and sort is a raw
        /// string. None of them is parsed here.
        /// </summary>
        public async Task<UserSearchResult> SearchUsersAsync(int[] orgItemIds, UserAdvancedCriteria criteria, string[] fields, string[] include, string sort, string cursor, int pageSize)
        {
            // Paging here uses a cursor and pageSize instead of startRow and maximumRows. The
            // cursor string is forwarded as given.
            return await _base.SearchUsers(orgItemIds, criteria, fields, include, sort, cursor, pageSize);
        }

        /// <summary>
        /// Takes no arguments. The catalog array is the controller's result, returned without a
        /// copy.
        /// </summary>
        public async Task<UserFieldInfo[]> GetUserFieldCatalogAsync()
        {
            return await Task.Run(() => _base.GetUserFieldCatalog());
        }

        public async Task<OrganizationUsersPaged> GetOrganizationUsersPagedUnifiedAsync(
            int itemId, string filterColumn, string filterValue,
            string sortColumn, int startRow, int maximumRows,
            int organizationLocationId, int userStatus,
            string[] organizationUsers, string userStatusParam,
            string jobTitle, string department, string[] include)
        {
            // Unified paged query that accepts both the status filters and an include list.
            // Argument order must match the controller signature exactly, because many adjacent
            // parameters share the type string or int and a swap would still compile.
            return await _base.GetOrganizationUsersPagedUnified(
                itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows,
                organizationLocationId, userStatus, organizationUsers, userStatusParam,
                jobTitle, department, include);
        }

        /// <summary>
        /// orgItemId comes before accountId. The display name string is returned as is, including
        /// null.
        /// </summary>
        public async Task<string> GetExchangeAccountDisplayNameAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() => _base.GetExchangeAccountDisplayName(orgItemId, accountId));
        }

        /// <summary>
        /// The return type is written with its full namespace. The array is the controller's
        /// result, not a copy.
        /// </summary>
        public async Task<TalleRex.Providers.Base.HostedSolution.ExchangeAccount[]> GetAllOrganizationAccountsAsync(int orgItemId)
        {
            return await Task.Run(() => _base.GetAllOrganizationAccounts(orgItemId));
        }

        /// <summary>
        /// Nine arguments ending with organizationUsers. This variant has no userStatusParam, so
        /// arguments from the full paged query cannot be passed unchanged.
        /// </summary>
        public async Task<OrganizationUsersPaged> GetOrganizationUsersPagedWithOneDriveInfoAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers)
        {
            return await _base.GetOrganizationUsersPagedWithOneDriveInfo(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, userStatus, organizationUsers);
        }

        /// <summary>
        /// Shorter variant with no status or user filters. startRow and maximumRows sit before
        /// organizationLocationId.
        /// </summary>
        public async Task<OrganizationUsersPaged> GetOrganizationUsersPagedWithOneDriveInfoAndItemsNumberAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId)
        {
            return await _base.GetOrganizationUsersPagedWithOneDriveInfoAndItemsNumber(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId);
        }

        /// <summary>
        /// Awaited directly. The byte array is returned as the controller builds it, so an empty or
        /// null file passes through.
        /// </summary>
        public async Task<byte[]> GetUsersListFileAsync(int itemId)
        {
            return await _base.GetUsersListFile(itemId);
        }

        /// <summary>
        /// directory and file are adjacent strings forwarded in that order. Only completion is
        /// returned.
        /// </summary>
        public async Task GenerateUsersListReportAsync(int itemId, int packageId, string directory, string file)
        {
            await _base.GenerateUsersListReport(itemId, packageId, directory, file);
        }

        /// <summary>
        /// Reads one account. The extra-data and batch variants cover the other shapes.
        /// </summary>
        public async Task<OrganizationUser> GetUserGeneralSettingsAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetUserGeneralSettings(itemId, accountId));
        }

        /// <summary>
        /// Batch read for several accounts. accountIds is captured by reference into the pool task,
        /// and the result array is not copied.
        /// </summary>
        public async Task<OrganizationUser[]> GetUsersGeneralSettingsAsync(int itemId, int[] accountIds)
        {
            return await Task.Run(() => _base.GetUsersGeneralSettings(itemId, accountIds));
        }

        /// <summary>
        /// Returns the photo bytes unchanged, including null when the controller has no photo.
        /// </summary>
        public async Task<byte[]> GetUserThumbnailPhotoAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetUserThumbnailPhoto(itemId, accountId));
        }

        /// <summary>
        /// levelId is a plain int, while organizationLocationId, deviceProfileOverride and
        /// exclusionReasonMFAComplianceUpdatedBy are nullable and are forwarded as null when null.
        /// The int result comes straight from the controller.
        /// </summary>
        public async Task<int> SetUserGeneralSettingsAsync(int itemId, int accountId, string displayName, string password, string alternateEmail,
            bool hideAddressBook, bool disabled, bool locked, bool excludeFromIUReport,
            string firstName, string initials, string lastName, string address, string city, string state, string zip, string country,
            string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone,
            string fax, string homePhone, string mobilePhone, string extension1, string directPhone, string extension2, string pager,
            string webPage, string notes, string externalEmail, string subscriberNumber, int levelId, bool isVIP,
            bool userMustChangePassword, bool passwordNeverExpires, int? organizationLocationId, string twoFactorProvider, bool excludeFromMailchimpSync,
            int? deviceProfileOverride, bool autoRenewPassword, bool savePasswordToVault, bool excludeFromUsersWithoutManagerReport,
            bool excludeFromMFACompliance, string exclusionReasonMFACompliance, int? exclusionReasonMFAComplianceUpdatedBy,
            bool excludeFromMFAEnforcement, bool excludeFromBlockLegacyAuthentication, bool ignoreOversizedMailboxCondition
        )
        {
            // Every parameter is forwarded positionally. Most are strings or bools in long runs,
            // so any parameter added, removed or reordered here or on the controller must be
            // mirrored in both places, or values shift silently without a compile error.
            return await Task.Run(() => _base.SetUserGeneralSettings(itemId, accountId, displayName, password, alternateEmail,
                hideAddressBook, disabled, locked, excludeFromIUReport,
                firstName, initials, lastName, address, city, state, zip, country,
                jobTitle, company, department, office, managerAccountName, businessPhone,
                fax, homePhone, mobilePhone, extension1, directPhone, extension2, pager,
                webPage, notes, externalEmail, subscriberNumber, levelId, isVIP,
                userMustChangePassword, passwordNeverExpires, organizationLocationId, twoFactorProvider, excludeFromMailchimpSync,
                deviceProfileOverride, autoRenewPassword, savePasswordToVault, excludeFromUsersWithoutManagerReport,
                excludeFromMFACompliance, exclusionReasonMFACompliance, exclusionReasonMFAComplianceUpdatedBy,
                excludeFromMFAEnforcement, excludeFromBlockLegacyAuthentication, ignoreOversizedMailboxCondition
            ));
        }

        /// <summary>
        /// Every custom value is a string and may be null. Nothing in this method tells clearing a
        /// value apart from leaving it unchanged; that is up to the controller.
        /// </summary>
        public async Task UpdateUserCustomDataAsync(int itemId, int accountId,
            string custom1, string custom2, string custom3, string custom4, string custom5,
            string custom6, string custom7, string custom8, string custom9, string custom10)
        {
            // The ten custom values are forwarded positionally, in order from custom1 to custom10.
            await Task.Run(() => _base.UpdateUserCustomData(itemId, accountId,
                custom1, custom2, custom3, custom4, custom5,
                custom6, custom7, custom8, custom9, custom10));
        }

        /// <summary>
        /// value is nullable, so null is forwarded as a value rather than skipped. The method
        /// returns only completion.
        /// </summary>
        public async Task AddOrUpdateOrganizationUserDatePropertyAsync(int accountId, UserProperty property, DateTime? value)
        {
            await Task.Run(() => _base.AddOrUpdateOrganizationUserDateProperty(accountId, property, value));
        }

        /// <summary>
        /// userId goes to the controller, and the settings object is returned unchanged.
        /// </summary>
        public async Task<UserSettings> GetHostedOrganizationPolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetHostedOrganizationPolicy(userId));
        }

        /// <summary>
        /// Read side of the date property setter. Returns null when the controller has no value.
        /// </summary>
        public async Task<DateTime?> GetOrganizationUserDatePropertyAsync(int accountId, UserProperty property)
        {
            return await Task.Run(() => _base.GetOrganizationUserDateProperty(accountId, property));
        }

        /// <summary>
        /// String counterpart of the date getter above. A missing value comes back as the
        /// controller's result, possibly null.
        /// </summary>
        public async Task<string> GetOrganizationUserStringPropertyAsync(int accountId, UserProperty property)
        {
            return await Task.Run(() => _base.GetOrganizationUserStringProperty(accountId, property));
        }

        /// <summary>
        /// String counterpart of the date setter. value may be null and is forwarded as is.
        /// </summary>
        public async Task AddOrUpdateOrganizationUserStringPropertyAsync(int accountId, UserProperty property, string value)
        {
            await Task.Run(() => _base.AddOrUpdateOrganizationUserStringProperty(accountId, property, value));
        }

        /// <summary>
        /// office comes before oldOffice. Both are strings, so swapping them would compile but
        /// reverse the change.
        /// </summary>
        public async Task SetUsersOfficeAsync(int itemId, string office, string oldOffice)
        {
            await Task.Run(() => _base.SetUsersOffice(itemId, office, oldOffice));
        }

        /// <summary>
        /// levelId is forwarded as an int, and the int result is returned unchanged.
        /// </summary>
        public async Task<int> SetUserServiceLevelAsync(int itemId, int accountId, int levelId)
        {
            return await Task.Run(() => _base.SetUserServiceLevel(itemId, accountId, levelId));
        }

        /// <summary>
        /// Takes the same three arguments as the setter above. The array lists whatever the
        /// controller reports, without conversion.
        /// </summary>
        public async Task<ServiceLevelMissingLicense[]> GetUserServiceLevelMissingLicensesAsync(int itemId, int accountId, int levelId)
        {
            return await Task.Run(() => _base.GetUserServiceLevelMissingLicenses(itemId, accountId, levelId));
        }

        public async Task<int> SetUsersManagerAsync(int itemId, int[] accountIds, int managerAccountId)
        {
            // Bulk manager change for many accounts at once. The accountIds array is passed as is;
            // empty or null handling belongs to the controller.
            return await _base.SetUsersManager(itemId, accountIds, managerAccountId);
        }

        /// <summary>
        /// inherit is forwarded as given alongside the new name string, which is not checked here.
        /// </summary>
        public async Task<int> SetUserPrincipalNameAsync(int itemId, int accountId, string userPrincipalName, InheritUPN inherit)
        {
            return await Task.Run(() => _base.SetUserPrincipalName(itemId, accountId, userPrincipalName, inherit));
        }

        /// <summary>
        /// photo is the caller's byte array, handed over by reference. The ResultObject reports the
        /// outcome.
        /// </summary>
        public async Task<ResultObject> SetUserThumbnailPhotoAsync(int itemId, int accountId, byte[] photo)
        {
            return await Task.Run(() => _base.SetUserThumbnailPhoto(itemId, accountId, photo));
        }

        /// <summary>
        /// The password string goes through untouched, and the int result is the controller's.
        /// </summary>
        public async Task<int> SetUserPasswordAsync(int itemId, int accountId, string password)
        {
            return await Task.Run(() => _base.SetUserPassword(itemId, accountId, password));
        }

        public async Task<OrganizationUser[]> SearchAccountsAsync(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeMailboxes)
        {
            // A null result from the controller makes ToArray throw ArgumentNullException inside
            // this async method, and the caller sees it on await.
            return (await Task.Run(() => _base.SearchAccounts(itemId, filterColumn, filterValue, sortColumn, includeMailboxes))).ToArray();
        }

        /// <summary>
        /// domainOrAddress is a single string forwarded unchanged. Any split between domain and
        /// address happens in the controller.
        /// </summary>
        public async Task<OrganizationByDomainResult> GetOrganizationByDomainAsync(string domainOrAddress)
        {
            return await Task.Run(() => _base.GetOrganizationByDomain(domainOrAddress));
        }

        /// <summary>
        /// Passes the delete model to the controller. The int result comes back unchanged.
        /// </summary>
        public async Task<int> SetDeletedUserAsync(DeleteUserTaskExecuteDataModel data)
        {
            return await Task.Run(() => _base.SetDeletedUser(data));
        }

        /// <summary>
        /// Looks up a background task by account id. Null passes through when the controller has
        /// none.
        /// </summary>
        public async Task<BackgroundTask> GetDeletedOrArchivedUserTaskAsync(int accountId)
        {
            return await Task.Run(() => _base.GetDeletedOrArchivedUserTask(accountId));
        }

        /// <summary>
        /// The item id and principal name are forwarded, and only completion is returned.
        /// </summary>
        public async Task DeleteTenantAdminAsync(int itemId, string adminPrincipalName)
        {
            await Task.Run(() => _base.DeleteTenantAdmin(itemId, adminPrincipalName));
        }

        /// <summary>
        /// Each chunk call stands alone and this class keeps no stream open between calls, so
        /// reading a whole file means calling again with a larger offset each time.
        /// </summary>
        public async Task<byte[]> GetArchiveFileBinaryChunkByIdAsync(int packageId, int itemId, int deleteAccountId, int archiveId, long offset, int length)
        {
            // offset is a long so archives larger than the int range can be read in chunks. length
            // is the requested chunk size in bytes and is not validated here.
            return await Task.Run(() => _base.GetArchiveFileBinaryChunkById(packageId, itemId, deleteAccountId, archiveId, offset, length));
        }

        /// <summary>
        /// Returns the Uri object from the controller unchanged.
        /// </summary>
        public async Task<Uri> GetArchiveFileSasUriAsync(int itemId, int deleteAccountId, int archiveId)
        {
            return await Task.Run(() => _base.GetArchiveFileSasUri(itemId, deleteAccountId, archiveId));
        }

        /// <summary>
        /// Four ids in package, item, account and archive order. All are ints, so their order must
        /// match the controller's.
        /// </summary>
        public async Task DeleteMailboxArchiveAsync(int packageId, int itemId, int deleteAccountId, int archiveId)
        {
            await Task.Run(() => _base.DeleteMailboxArchive(packageId, itemId, deleteAccountId, archiveId));
        }

        /// <summary>
        /// Takes the same four ids as the delete call. The file info object is returned unchanged.
        /// </summary>
        public async Task<SystemFile> GetMailboxArchiveFileInfoAsync(int packageId, int itemId, int deleteAccountId, int archiveId)
        {
            return await Task.Run(() => _base.GetMailboxArchiveFileInfo(packageId, itemId, deleteAccountId, archiveId));
        }

        /// <summary>
        /// Two bools follow the ids. Because both are bool, their order must match the
        /// controller's.
        /// </summary>
        public async Task<int> DeleteUserAsync(int itemId, int accountId, bool leaveUserInO365, bool deleteFromRemoteAd)
        {
            return await Task.Run(() => _base.DeleteUser(itemId, accountId, leaveUserInO365, deleteFromRemoteAd));
        }

        /// <summary>
        /// Reads the policy result for one item and returns it as is.
        /// </summary>
        public async Task<PasswordPolicyResult> GetPasswordPolicyAsync(int itemId)
        {
            return await Task.Run(() => _base.GetPasswordPolicy(itemId));
        }

        /// <summary>
        /// reason and mailTo are adjacent strings. Nothing is returned, so failures surface only as
        /// exceptions on await.
        /// </summary>
        public async Task SendResetUserPasswordEmailAsync(int itemId, int accountId, string reason, string mailTo)
        {
            await Task.Run(() => _base.SendResetUserPasswordEmail(itemId, accountId, reason, mailTo));
        }

        /// <summary>
        /// Email counterpart of the verification SMS call. allowVerifiedId defaults to false, and
        /// the method returns only completion.
        /// </summary>
        public async Task SendUserVerificationEmailAsync(int itemId, int accountId, string reason, string mailTo, bool enableSmsVerification, bool allowVerifiedId = false)
        {
            await Task.Run(() => _base.SendUserVerificationEmail(itemId, accountId, reason, mailTo, enableSmsVerification, allowVerifiedId));
        }

        /// <summary>
        /// showPasswordResetLink is forwarded as given, and only completion comes back.
        /// </summary>
        public async Task SendNewO365UserEmailAsync(int itemId, int accountId, bool showPasswordResetLink)
        {
            await Task.Run(() => _base.SendNewO365UserEmail(itemId, accountId, showPasswordResetLink));
        }

        /// <summary>
        /// Returns the new token object from the controller. Nothing here stores it.
        /// </summary>
        public async Task<AccessToken> CreatePasswordResetAccessTokenAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.CreatePasswordResetAccessToken(itemId, accountId));
        }

        /// <summary>
        /// country is a string forwarded unchanged, and the int result is returned as is.
        /// </summary>
        public async Task<int> SetUserCountryAsync(int itemId, int accountId, string country)
        {
            return await Task.Run(() => _base.SetUserCountry(itemId, accountId, country));
        }

        /// <summary>
        /// The state object is forwarded as given, and nothing is returned.
        /// </summary>
        public async Task AddAccountPasswordResetStateAsync(PasswordResetState passwordResetState)
        {
            await Task.Run(() => _base.AddAccountPasswordResetState(passwordResetState));
        }

        /// <summary>
        /// isPasswordReseted is forwarded with the account id, and only completion comes back.
        /// </summary>
        public async Task RemoveAccountPasswordResetStateAsync(int accountId, bool isPasswordReseted)
        {
            await Task.Run(() => _base.RemoveAccountPasswordResetState(accountId, isPasswordReseted));
        }

        /// <summary>
        /// Checks whether a state record exists. The bool comes from the controller.
        /// </summary>
        public async Task<bool> IsExistsAccountPasswordResetStateAsync(int accountId)
        {
            return await Task.Run(() => _base.IsExistsAccountPasswordResetState(accountId));
        }

        /// <summary>
        /// Looks up by principal name alone, with no item id. Null passes through.
        /// </summary>
        public async Task<OrganizationUser> GetAccountByUserPrincipalNameAsync(string userPrincipalName)
        {
            return await Task.Run(() => _base.GetAccountByUserPrincipalName(userPrincipalName));
        }

        /// <summary>
        /// Returns the addresses for one account as the controller's array.
        /// </summary>
        public async Task<ExchangeEmailAddress[]> GetMailboxEmailAddressesAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetMailboxEmailAddresses(itemId, accountId));
        }

        /// <summary>
        /// Adds one address. The int result is returned unchanged.
        /// </summary>
        public async Task<int> AddMailboxEmailAddressAsync(int itemId, int accountId, string emailAddress)
        {
            return await Task.Run(() => _base.AddMailboxEmailAddress(itemId, accountId, emailAddress));
        }

        /// <summary>
        /// Sets the primary address. The address string is not checked here.
        /// </summary>
        public async Task<int> SetMailboxPrimaryEmailAddressAsync(int itemId, int accountId, string emailAddress)
        {
            return await Task.Run(() => _base.SetMailboxPrimaryEmailAddress(itemId, accountId, emailAddress));
        }

        /// <summary>
        /// emailAddresses is the caller's array, captured by reference. An empty array is forwarded
        /// like any other.
        /// </summary>
        public async Task<int> DeleteMailboxEmailAddressesAsync(int itemId, int accountId, string[] emailAddresses)
        {
            return await Task.Run(() => _base.DeleteMailboxEmailAddresses(itemId, accountId, emailAddresses));
        }

        /// <summary>
        /// displayName is the only descriptive input. The int result is returned unchanged.
        /// </summary>
        public async Task<int> CreateSecurityGroupAsync(int itemId, string displayName)
        {
            return await Task.Run(() => _base.CreateSecurityGroup(itemId, displayName));
        }

        /// <summary>
        /// Reads one group by item id and account id.
        /// </summary>
        public async Task<OrganizationSecurityGroup> GetSecurityGroupGeneralSettingsAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetSecurityGroupGeneralSettings(itemId, accountId));
        }

        /// <summary>
        /// Returns the controller's int result for the delete.
        /// </summary>
        public async Task<int> DeleteSecurityGroupAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.DeleteSecurityGroup(itemId, accountId));
        }

        /// <summary>
        /// memberAccounts is forwarded as the caller's array. displayName and notes are adjacent
        /// strings, so their order matters.
        /// </summary>
        public async Task<int> SetSecurityGroupGeneralSettingsAsync(int itemId, int accountId, string displayName, string[] memberAccounts, string notes, int organizationLocationId)
        {
            return await Task.Run(() => _base.SetSecurityGroupGeneralSettings(itemId, accountId, displayName, memberAccounts, notes, organizationLocationId));
        }

        /// <summary>
        /// Uses the same paging arguments as the user queries, but goes through Task.Run here.
        /// </summary>
        public async Task<ExchangeAccountsPaged> GetOrganizationSecurityGroupsPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId)
        {
            return await Task.Run(() => _base.GetOrganizationSecurityGroupsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId));
        }

        /// <summary>
        /// groupName is a name string, not an id. The int result is returned unchanged.
        /// </summary>
        public async Task<int> AddObjectToSecurityGroupAsync(int itemId, int accountId, string groupName)
        {
            return await Task.Run(() => _base.AddObjectToSecurityGroup(itemId, accountId, groupName));
        }

        /// <summary>
        /// Mirror of the add call, with the same argument order.
        /// </summary>
        public async Task<int> DeleteObjectFromSecurityGroupAsync(int itemId, int accountId, string groupName)
        {
            return await Task.Run(() => _base.DeleteObjectFromSecurityGroup(itemId, accountId, groupName));
        }

        /// <summary>
        /// Returns the groups that contain the account, as the controller's array.
        /// </summary>
        public async Task<ExchangeAccount[]> GetSecurityGroupsByMemberAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetSecurityGroupsByMember(itemId, accountId));
        }

        /// <summary>
        /// Has the same signature as the method above. The facade is identical, so any difference
        /// is in the controller.
        /// </summary>
        public async Task<ExchangeAccount[]> GetSecurityGroupsByMemberFastAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetSecurityGroupsByMemberFast(itemId, accountId));
        }

        /// <summary>
        /// login and password are forwarded unchanged. The bool is the controller's answer.
        /// </summary>
        public async Task<bool> ValidateCredentialsUnsafeAsync(string login, string password)
        {
            return await Task.Run(() => _base.ValidateCredentialsUnsafe(login, password));
        }

        /// <summary>
        /// Checks one login. The bool comes straight from the controller.
        /// </summary>
        public async Task<bool> GetTwoFactorRequiredByLoginAsync(string login)
        {
            return await Task.Run(() => _base.GetTwoFactorRequiredByLogin(login));
        }

        /// <summary>
        /// Takes no arguments, so the answer depends on the controller and the security context it
        /// was built with.
        /// </summary>
        public async Task<bool> GetTwoFactorRequiredAsync()
        {
            return await Task.Run(() => _base.GetTwoFactorRequired());
        }

        /// <summary>
        /// Checks one account, keyed by account id.
        /// </summary>
        public async Task<bool> IsExternalLoginMfaEnabledAsync(int accountId)
        {
            return await Task.Run(() => _base.IsExternalLoginMfaEnabled(accountId));
        }

        /// <summary>
        /// Returns a string rather than a bool. The string is passed back unchanged.
        /// </summary>
        public async Task<string> GetTwoFactorRequiredDefaultAsync()
        {
            return await Task.Run(() => _base.GetTwoFactorRequiredDefault());
        }

        /// <summary>
        /// login and code are adjacent strings forwarded in that order.
        /// </summary>
        public async Task SendTwoFactorCodeAsync(string login, string code)
        {
            await Task.Run(() => _base.SendTwoFactorCode(login, code));
        }

        /// <summary>
        /// orgItemId may be null and is forwarded as null.
        /// </summary>
        public async Task<bool> ValidateCredentialsAsync(string login, string password, int? orgItemId)
        {
            return await Task.Run(() => _base.ValidateCredentials(login, password, orgItemId));
        }

        /// <summary>
        /// Takes the same arguments as ValidateCredentialsAsync. As with every Task.Run call here,
        /// an exception from the controller reaches the caller on await.
        /// </summary>
        public async Task<bool> ValidateCredentialsWithExceptionsAsync(string login, string password, int? orgItemId)
        {
            return await Task.Run(() => _base.ValidateCredentialsWithExceptions(login, password, orgItemId));
        }

        /// <summary>
        /// The result is a nullable item id, null when the controller finds none.
        /// </summary>
        public async Task<int?> GetUserOrgItemIdAsync(string login)
        {
            return await Task.Run(() => _base.GetUserOrgItemId(login));
        }

        /// <summary>
        /// The parameter is named login, but it is forwarded as the only string argument without
        /// parsing.
        /// </summary>
        public async Task<OrganizationDomainName> GetOrganizationDomainByDomainAsync(string login)
        {
            return await Task.Run(() => _base.GetOrganizationDomainByDomain(login));
        }

        /// <summary>
        /// Result is copied to a new array. A null result throws ArgumentNullException from
        /// ToArray.
        /// </summary>
        public async Task<ExchangeAccount[]> SearchOrganizationAccountsAsync(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeOnlySecurityGroups)
        {
            return (await Task.Run(() => _base.SearchOrganizationAccounts(itemId, filterColumn, filterValue, sortColumn, includeOnlySecurityGroups))).ToArray();
        }

        /// <summary>
        /// Uses the same arguments and conversion as the search above, but calls a different
        /// controller method.
        /// </summary>
        public async Task<ExchangeAccount[]> SearchOrganizationAccountsWithFoldersPermissionsAsync(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeOnlySecurityGroups)
        {
            return (await Task.Run(() => _base.SearchOrganizationAccountsWithFoldersPermissions(itemId, filterColumn, filterValue, sortColumn, includeOnlySecurityGroups))).ToArray();
        }

        /// <summary>
        /// Returns the report bytes as the controller builds them.
        /// </summary>
        public async Task<byte[]> GenerateSecurityGroupReportAsync(int itemId)
        {
            return await Task.Run(() => _base.GenerateSecurityGroupReport(itemId));
        }

        /// <summary>
        /// Result is copied to an array after the pool task finishes. A null result throws from
        /// ToArray.
        /// </summary>
        public async Task<AdditionalGroup[]> GetAdditionalGroupsAsync(int userId)
        {
            return (await Task.Run(() => _base.GetAdditionalGroups(userId))).ToArray();
        }

        /// <summary>
        /// groupId comes before groupName. Only completion is returned.
        /// </summary>
        public async Task UpdateAdditionalGroupAsync(int groupId, string groupName)
        {
            await Task.Run(() => _base.UpdateAdditionalGroup(groupId, groupName));
        }

        /// <summary>
        /// Deletes by group id and returns only completion.
        /// </summary>
        public async Task DeleteAdditionalGroupAsync(int groupId)
        {
            await Task.Run(() => _base.DeleteAdditionalGroup(groupId));
        }

        /// <summary>
        /// userId comes before groupName. The new id comes back as the controller's int.
        /// </summary>
        public async Task<int> AddAdditionalGroupAsync(int userId, string groupName)
        {
            return await Task.Run(() => _base.AddAdditionalGroup(userId, groupName));
        }

        /// <summary>
        /// Takes no arguments. The array is the controller's, returned without a copy.
        /// </summary>
        public async Task<ServiceLevel[]> GetSupportServiceLevelsAsync()
        {
            return await Task.Run(() => _base.GetSupportServiceLevels());
        }

        /// <summary>
        /// Updates from the object passed in. Only completion is returned.
        /// </summary>
        public async Task UpdateSupportServiceLevelAsync(ServiceLevel serviceLevel)
        {
            await Task.Run(() => _base.UpdateSupportServiceLevel(serviceLevel));
        }

        /// <summary>
        /// The delete returns a ResultObject, so failures may come back inside it rather than as
        /// exceptions.
        /// </summary>
        public async Task<ResultObject> DeleteSupportServiceLevelAsync(int levelId)
        {
            return await Task.Run(() => _base.DeleteSupportServiceLevel(levelId));
        }

        /// <summary>
        /// Returns the new int from the controller unchanged.
        /// </summary>
        public async Task<int> AddSupportServiceLevelAsync(ServiceLevel serviceLevel)
        {
            return await Task.Run(() => _base.AddSupportServiceLevel(serviceLevel));
        }

        /// <summary>
        /// Reads a single level by id. Null passes through.
        /// </summary>
        public async Task<ServiceLevel> GetSupportServiceLevelAsync(int levelID)
        {
            return await Task.Run(() => _base.GetSupportServiceLevel(levelID));
        }

        /// <summary>
        /// Returns the controller's bool answer for one item.
        /// </summary>
        public async Task<bool> CheckIsServiceLevelRequiredAsync(int itemId)
        {
            return await Task.Run(() => _base.CheckIsServiceLevelRequired(itemId));
        }

        public async Task<OrganizationServiceLevel[]> GetOrganizationServiceLevelsAsync()
        {
            // Awaited directly and then copied to an array. A null result throws
            // ArgumentNullException when ToArray runs on it.
            return (await _base.GetOrganizationServiceLevels()).ToArray();
        }

        /// <summary>
        /// Same conversion as the previous method. A null result throws from ToArray.
        /// </summary>
        public async Task<OrganizationServiceLevel[]> GetOrganizationServiceLevelsWithAssignedCountAsync()
        {
            return (await _base.GetOrganizationServiceLevelsWithAssignedCount()).ToArray();
        }

        /// <summary>
        /// Awaited directly. A null result passes through unchanged.
        /// </summary>
        public async Task<OrganizationServiceLevel> GetOrganizationServiceLevelAsync(int orgServiceLevelId)
        {
            return await _base.GetOrganizationServiceLevel(orgServiceLevelId);
        }

        /// <summary>
        /// Unlike the other service-level reads, this one goes through Task.Run instead of being
        /// awaited directly.
        /// </summary>
        public async Task<OrganizationServiceLevel> GetOrganizationServiceLevelByOrgIdAsync(int orgId)
        {
            return await Task.Run(() => _base.GetOrganizationServiceLevelByOrgId(orgId));
        }

        /// <summary>
        /// Awaited directly. The int result comes back unchanged.
        /// </summary>
        public async Task<int> AddOrganizationServiceLevelAsync(OrganizationServiceLevel orgServiceLevel)
        {
            return await _base.AddOrganizationServiceLevel(orgServiceLevel);
        }

        /// <summary>
        /// Returns only completion. Exceptions from the controller fault the returned task.
        /// </summary>
        public async Task UpdateOrganizationServiceLevelAsync(OrganizationServiceLevel orgServiceLevel)
        {
            await _base.UpdateOrganizationServiceLevel(orgServiceLevel);
        }

        /// <summary>
        /// Deletes by id, awaited directly.
        /// </summary>
        public async Task DeleteOrganizationServiceLevelAsync(int orgServiceLevelId)
        {
            await _base.DeleteOrganizationServiceLevel(orgServiceLevelId);
        }

        /// <summary>
        /// location is forwarded as given. The int result is the controller's.
        /// </summary>
        public async Task<int> AddOrganizationLocationAsync(int itemId, OrganizationLocation location)
        {
            return await Task.Run(() => _base.AddOrganizationLocation(itemId, location));
        }

        /// <summary>
        /// Takes the same arguments as the add call. The int result is returned unchanged.
        /// </summary>
        public async Task<int> UpdateOrganizationLocationAsync(int itemId, OrganizationLocation location)
        {
            return await Task.Run(() => _base.UpdateOrganizationLocation(itemId, location));
        }

        public async Task<int> DeleteOrganizationLocationAsync(int itemId, int id)
        {
            // Unlike the other location calls, deletion is already asynchronous on the controller,
            // so it is awaited without Task.Run.
            return await _base.DeleteOrganizationLocation(itemId, id);
        }

        /// <summary>
        /// Reads one location by item id and location id.
        /// </summary>
        public async Task<OrganizationLocation> GetOrganizationLocationAsync(int itemId, int id)
        {
            return await Task.Run(() => _base.GetOrganizationLocation(itemId, id));
        }

        /// <summary>
        /// Takes only the location id, with no item id, unlike the lookup above.
        /// </summary>
        public async Task<OrganizationLocation> GetOrganizationLocationFastAsync(int id)
        {
            return await Task.Run(() => _base.GetOrganizationLocationFast(id));
        }

        /// <summary>
        /// Looks up a location by user id. Null passes through.
        /// </summary>
        public async Task<OrganizationLocation> GetDefaultLocationByUserIdAsync(int userId)
        {
            return await Task.Run(() => _base.GetDefaultLocationByUserId(userId));
        }

        /// <summary>
        /// Result is copied to a new array. Null throws from ToArray.
        /// </summary>
        public async Task<OrganizationLocation[]> GetOrganizationLocationsAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetOrganizationLocations(itemId))).ToArray();
        }

        /// <summary>
        /// withDefault defaults to true and is bound where the caller is compiled, so callers that
        /// omit it send true.
        /// </summary>
        public async Task<OrganizationLocation[]> GetOrganizationLocationsFromDbAsync(int itemId, bool withDefault = true)
        {
            return (await Task.Run(() => _base.GetOrganizationLocationsFromDb(itemId, withDefault))).ToArray();
        }

        /// <summary>
        /// Same array conversion as the location list above, keyed by peerUserId.
        /// </summary>
        public async Task<OrganizationLocation[]> GetPeerAvailableOrganizationLocationsAsync(int peerUserId)
        {
            return (await Task.Run(() => _base.GetPeerAvailableOrganizationLocations(peerUserId))).ToArray();
        }

        /// <summary>
        /// Three ints in item, account and location order. A swap would compile.
        /// </summary>
        public async Task<int> SetExchangeAccountLocationIdAsync(int itemId, int accountId, int id)
        {
            return await Task.Run(() => _base.SetExchangeAccountLocationId(itemId, accountId, id));
        }

        /// <summary>
        /// Returns the location id as an int, with no not-found handling here.
        /// </summary>
        public async Task<int> GetExchangeAccountLocationIdAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetExchangeAccountLocationId(itemId, accountId));
        }

        /// <summary>
        /// locationId and createdBy are adjacent ints after the list, so their order must match the
        /// controller's.
        /// </summary>
        public async Task SetLocationForMultipleAccountsBackgroundAsync(int itemId, int[] accountsIds, int locationId, int createdBy)
        {
            // The account ids are copied to a list inside the task. A null accountsIds therefore
            // fails on the pool thread and is reported through the awaited task.
            await Task.Run(() => _base.SetLocationForMultipleAccountsBackground(itemId, accountsIds.ToList(), locationId, createdBy));
        }

        /// <summary>
        /// Organization signatures are copied to a new array. A null result throws from ToArray.
        /// </summary>
        public async Task<EmailSignature[]> GetOrganizationEmailSignaturesAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetOrganizationEmailSignatures(itemId))).ToArray();
        }

        /// <summary>
        /// Awaited directly and returned without conversion, unlike the organization list above.
        /// </summary>
        public async Task<EmailSignature[]> GetPersonalEmailSignaturesAsync(int itemId, int accountId)
        {
            return await _base.GetPersonalEmailSignatures(itemId, accountId);
        }

        /// <summary>
        /// Looks up a signature by id alone.
        /// </summary>
        public async Task<EmailSignature> GetEmailSignatureByIdAsync(int id)
        {
            return await Task.Run(() => _base.GetEmailSignatureById(id));
        }

        /// <summary>
        /// pageSize comes before pageIndex: pageSize 25 with pageIndex 2 is sent as those numbers,
        /// and any offset is computed by the controller. accountId may be null.
        /// </summary>
        public async Task<PagedData<EmailSignature>> GetEmailSignaturesPagedAsync(int orgItemId, int? accountId, bool includeOrganization, int pageSize, int pageIndex, string searchInput, string searchField, string orderBy)
        {
            return await _base.GetEmailSignaturesPaged(orgItemId, accountId, includeOrganization, pageSize, pageIndex, searchInput, searchField, orderBy);
        }

        /// <summary>
        /// Returns only completion. The signature object is forwarded as given.
        /// </summary>
        public async Task AddEmailSignatureAsync(EmailSignature signature)
        {
            await Task.Run(() => _base.AddEmailSignature(signature));
        }

        /// <summary>
        /// Same as the add call, but routed to the update method.
        /// </summary>
        public async Task UpdateEmailSignatureAsync(EmailSignature signature)
        {
            await Task.Run(() => _base.UpdateEmailSignature(signature));
        }

        /// <summary>
        /// signatureId comes before itemId here, reversing the usual order.
        /// </summary>
        public async Task DeleteEmailSignatureAsync(int signatureId, int itemId)
        {
            await Task.Run(() => _base.DeleteEmailSignature(signatureId, itemId));
        }

        /// <summary>
        /// Runs the organization-wide update through Task.Run. The returned task completes when
        /// that controller call finishes.
        /// </summary>
        public async Task UpdateOrganizationUsersSignaturesAsync(int itemId)
        {
            await Task.Run(() => _base.UpdateOrganizationUsersSignatures(itemId));
        }

        /// <summary>
        /// accountId comes before itemId here, so the two ints must not be swapped.
        /// </summary>
        public async Task UpdateExchangeAccountEmailSignatureAsync(int accountId, int itemId)
        {
            await Task.Run(() => _base.UpdateExchangeAccountEmailSignature(accountId, itemId));
        }

        /// <summary>
        /// Takes a password settings object as its settings argument. The object is forwarded
        /// unchanged.
        /// </summary>
        public async Task SpaceExchangeServerEmailSignatureManagementAsync(int itemId, OrganizationPasswordSettings settings)
        {
            await Task.Run(() => _base.SpaceExchangeServerEmailSignatureManagement(itemId, settings));
        }

        /// <summary>
        /// updateAccountsWithoutSignatures is forwarded as given.
        /// </summary>
        public async Task UpdateOrganizationEmailSignatureSettingsAsync(int itemId, EmailSignatureSettings settings, bool updateAccountsWithoutSignatures)
        {
            await Task.Run(() => _base.UpdateOrganizationEmailSignatureSettings(itemId, settings, updateAccountsWithoutSignatures));
        }

        /// <summary>
        /// Read side of the settings update above.
        /// </summary>
        public async Task<EmailSignatureSettings> GetOrganizationEmailSignatureSettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationEmailSignatureSettings(itemId));
        }

        /// <summary>
        /// personal is forwarded as a flag. The array is returned unchanged.
        /// </summary>
        public async Task<EmailSignature[]> GetEmailSignaturesByAccountIdAsync(int itemId, int accountId, bool personal)
        {
            return await _base.GetEmailSignaturesByAccountId(itemId, accountId, personal);
        }

        /// <summary>
        /// Awaited directly. Returns the controller's array.
        /// </summary>
        public async Task<EmailSignature[]> GetAllEmailSignaturesByAccountIdAsync(int orgItemId, int accountId)
        {
            return await _base.GetAllEmailSignaturesByAccountId(orgItemId, accountId);
        }

        /// <summary>
        /// Same paging shape as GetEmailSignaturesPagedAsync, without accountId and
        /// includeOrganization.
        /// </summary>
        public async Task<PagedData<EmailSignatureGroup>> GetSignatureGroupsPagedAsync(int orgItemId, int pageSize, int pageIndex, string searchInput, string searchField, string orderBy)
        {
            return await _base.GetSignatureGroupsPaged(orgItemId, pageSize, pageIndex, searchInput, searchField, orderBy);
        }

        /// <summary>
        /// Awaited directly. Null passes through.
        /// </summary>
        public async Task<EmailSignatureGroup> GetSignatureGroupAsync(int groupId)
        {
            return await _base.GetSignatureGroup(groupId);
        }

        /// <summary>
        /// Returns the new group id from the controller.
        /// </summary>
        public async Task<int> CreateSignatureGroupAsync(EmailSignatureGroup group)
        {
            return await _base.CreateSignatureGroup(group);
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task UpdateSignatureGroupAsync(EmailSignatureGroup group)
        {
            await _base.UpdateSignatureGroup(group);
        }

        /// <summary>
        /// Deletes by id and returns only completion.
        /// </summary>
        public async Task DeleteSignatureGroupAsync(int groupId)
        {
            await _base.DeleteSignatureGroup(groupId);
        }

        /// <summary>
        /// filter is forwarded as given. The array is the controller's.
        /// </summary>
        public async Task<DirectoryEntryForImport[]> GetOrgDirectoryEntriesForImportAsync(int itemId, int locationId, DirectoryEntryForImportFilter filter)
        {
            return await Task.Run(() => _base.GetOrgDirectoryEntriesForImport(itemId, locationId, filter));
        }

        /// <summary>
        /// Same as the call above, without a location id.
        /// </summary>
        public async Task<DirectoryEntryForImport[]> GetAllDirectoryEntriesForImportAsync(int itemId, DirectoryEntryForImportFilter filter)
        {
            return await Task.Run(() => _base.GetAllDirectoryEntriesForImport(itemId, filter));
        }

        /// <summary>
        /// locationId and serviceLevelId are adjacent ints forwarded after the list, so their order
        /// matters.
        /// </summary>
        public async Task<int> ImportDirectoryEntriesAsync(int itemId, DirectoryEntryForImport[] entries, int locationId, int serviceLevelId)
        {
            // A null entries array throws ArgumentNullException from ToList inside the task,
            // before the controller is reached.
            return await Task.Run(() => _base.ImportDirectoryEntries(itemId, entries.ToList(), locationId, serviceLevelId));
        }

        /// <summary>
        /// Archives for one account are copied to an array. Null throws from ToArray.
        /// </summary>
        public async Task<ExchangeAccountArchive[]> GetExchangeAccountArchivesAsync(int itemId, int accountId)
        {
            return (await Task.Run(() => _base.GetExchangeAccountArchives(itemId, accountId))).ToArray();
        }

        /// <summary>
        /// accountId comes before archiveId. The single archive is returned as is.
        /// </summary>
        public async Task<ExchangeAccountArchive> GetExchangeAccountArchivesByIdAsync(int accountId, int archiveId)
        {
            return await Task.Run(() => _base.GetExchangeAccountArchivesById(accountId, archiveId));
        }


        /// <summary>
        /// filter and sort are raw strings. The result is copied to an array.
        /// </summary>
        public async Task<ArchiveWizardOrg[]> GetOrgsWithArchivingAsync(int storageSpaceId, string filter, string sort)
        {
            return (await Task.Run(() => _base.GetOrgsWithArchiving(storageSpaceId, filter, sort))).ToArray();
        }

        /// <summary>
        /// orgIds is captured by reference. Only completion is returned.
        /// </summary>
        public async Task CreateNewArchiveFoldersAsync(int spaceId, int[] orgIds)
        {
            await Task.Run(() => _base.CreateNewArchiveFolders(spaceId, orgIds));
        }

        /// <summary>
        /// Takes the same arguments as the create call, but routes them to the rewrite method.
        /// </summary>
        public async Task RewriteArchiveFolderPathsAsync(int spaceId, int[] orgIds)
        {
            await Task.Run(() => _base.RewriteArchiveFolderPaths(spaceId, orgIds));
        }

        /// <summary>
        /// Returns the controller's array of test results.
        /// </summary>
        public async Task<AclTestResult[]> CheckServiceAclIssuesAsync(int serviceId)
        {
            return await Task.Run(() => _base.CheckServiceAclIssues(serviceId));
        }

        /// <summary>
        /// ouPath is forwarded as a string without parsing.
        /// </summary>
        public async Task FixServiceAclIssueAsync(int serviceId, string ouPath)
        {
            await Task.Run(() => _base.FixServiceAclIssue(serviceId, ouPath));
        }

        /// <summary>
        /// Returns a single result for one item, whereas the service-level check above returns an
        /// array.
        /// </summary>
        public async Task<AclTestResult> CheckAclIssuesAsync(int itemId)
        {
            return await Task.Run(() => _base.CheckAclIssues(itemId));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task FixAclIssuesAsync(int itemId)
        {
            await Task.Run(() => _base.FixAclIssues(itemId));
        }

        /// <summary>
        /// Returns the controller's bool answer for one account.
        /// </summary>
        public async Task<bool> CheckIfLicenseWithEMSResourceGroupExistForAccountAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.CheckIfLicenseWithEMSResourceGroupExistForAccount(itemId, accountId));
        }

        /// <summary>
        /// Result is copied to a new array. Null throws from ToArray.
        /// </summary>
        public async Task<ExchangeAccount[]> GetOrganizationGlobalAdministratorUsersAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetOrganizationGlobalAdministratorUsers(itemId))).ToArray();
        }

        /// <summary>
        /// Keyed by userId. The result is copied to a new array.
        /// </summary>
        public async Task<Organization[]> GetOrganizationsWithO365SettingsAsync(int userId)
        {
            return (await Task.Run(() => _base.GetOrganizationsWithO365Settings(userId))).ToArray();
        }

        /// <summary>
        /// Covers all organizations in a single controller call. The task completes when that call
        /// finishes.
        /// </summary>
        public async Task UpdateIntuneScheduleForAllOrgsAsync(int userId)
        {
            await Task.Run(() => _base.UpdateIntuneScheduleForAllOrgs(userId));
        }

        /// <summary>
        /// Returns the bool answer for one item.
        /// </summary>
        public async Task<bool> OrgHasOfferWithIntuneResourceGroupAsync(int itemId)
        {
            return await Task.Run(() => _base.OrgHasOfferWithIntuneResourceGroup(itemId));
        }

        /// <summary>
        /// Returns the controller's bool answer for one item.
        /// </summary>
        public async Task<bool> VerifyOrgGoogleDomainSharedContactsSyncClientRefreshTokenAsync(int itemId)
        {
            return await Task.Run(() => _base.VerifyOrgGoogleDomainSharedContactsSyncClientRefreshToken(itemId));
        }

        /// <summary>
        /// scopes is the caller's array. authCode and redirectUri are adjacent strings.
        /// </summary>
        public async Task<bool> CompleteGoogleApiAuthorizationAsync(int itemId, string[] scopes, string authCode, string redirectUri)
        {
            return await Task.Run(() => _base.CompleteGoogleApiAuthorization(itemId, scopes, authCode, redirectUri));
        }

        /// <summary>
        /// Takes the same argument as GetOrganizationGeneralSettingsAsync. The extended read is
        /// done by the controller.
        /// </summary>
        public async Task<OrganizationGeneralSettings> GetOrganizationGeneralSettingsExtendedAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationGeneralSettingsExtended(itemId));
        }

        /// <summary>
        /// orgItemIds is the caller's array. The result array is not copied.
        /// </summary>
        public async Task<OrgEntities[]> GetAllOrgUsersAsync(int[] orgItemIds)
        {
            return await Task.Run(() => _base.GetAllOrgUsers(orgItemIds));
        }

        /// <summary>
        /// Returns the name string unchanged.
        /// </summary>
        public async Task<string> GetOrgUserDisplayNameAsync(int orgUserId)
        {
            return await Task.Run(() => _base.GetOrgUserDisplayName(orgUserId));
        }

        /// <summary>
        /// Reads the settings for one item.
        /// </summary>
        public async Task<OrganizationAzureSecuritySettings> GetOrganizationAzureSecuritySettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationAzureSecuritySettings(itemId));
        }

        /// <summary>
        /// Returns the controller's int result.
        /// </summary>
        public async Task<int> UpdateOrganizationAzureSecuritySettingsAsync(int itemId, OrganizationAzureSecuritySettings settings)
        {
            return await Task.Run(() => _base.UpdateOrganizationAzureSecuritySettings(itemId, settings));
        }

        /// <summary>
        /// Resets one item. The int result is returned unchanged.
        /// </summary>
        public async Task<int> ResetOrganizationConnectWiseSettingsToServiceLevelAsync(int itemId)
        {
            return await Task.Run(() => _base.ResetOrganizationConnectWiseSettingsToServiceLevel(itemId));
        }

        /// <summary>
        /// Reads the settings model for one item.
        /// </summary>
        public async Task<EsOrganizationMicrosoft365SecuritySettingsModel> GetOrganizationMicrosoft365SecuritySettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationMicrosoft365SecuritySettings(itemId));
        }

        /// <summary>
        /// Returns the controller's int result.
        /// </summary>
        public async Task<int> UpdateOrganizationMicrosoft365SecuritySettingsAsync(int itemId, EsOrganizationMicrosoft365SecuritySettingsModel settings)
        {
            return await Task.Run(() => _base.UpdateOrganizationMicrosoft365SecuritySettings(itemId, settings));
        }

        /// <summary>
        /// signatureId may be null and is forwarded as null.
        /// </summary>
        public async Task SetExchangeAccountEmailSignatureAsync(int accountId, int? signatureId)
        {
            await Task.Run(() => _base.SetExchangeAccountEmailSignature(accountId, signatureId));
        }

        /// <summary>
        /// itemId is nullable. Null is forwarded as null.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.CustomFields.CustomField[]> GetCustomFieldsAsync(int? itemId)
        {
            return await Task.Run(() => _base.GetCustomFields(itemId));
        }

        /// <summary>
        /// customFields is forwarded as the caller's array.
        /// </summary>
        public async Task<int> AddCustomFieldsAsync(int? orgItemId, TalleRex.EnterpriseServer.Base.CustomFields.CustomField[] customFields)
        {
            return await Task.Run(() => _base.AddCustomFields(orgItemId, customFields));
        }

        /// <summary>
        /// Takes the same arguments as the add call.
        /// </summary>
        public async Task<int> UpdateCustomFieldsAsync(int? orgItemId, TalleRex.EnterpriseServer.Base.CustomFields.CustomField[] customFields)
        {
            return await Task.Run(() => _base.UpdateCustomFields(orgItemId, customFields));
        }

        /// <summary>
        /// ids is the caller's array. The int result is returned unchanged.
        /// </summary>
        public async Task<int> DeleteCustomFieldsAsync(int? orgItemId, int[] ids)
        {
            return await Task.Run(() => _base.DeleteCustomFields(orgItemId, ids));
        }

        /// <summary>
        /// Identifies the user by principal name string, not by account id.
        /// </summary>
        public async Task DisableOrganizationUserAccountAsync(int orgItemId, string userPrincipalName)
        {
            await Task.Run(() => _base.DisableOrganizationUserAccount(orgItemId, userPrincipalName));
        }

        /// <summary>
        /// Reads the template for one organization.
        /// </summary>
        public async Task<DisableUserOptionsTemplate> GetDisableUserOptionsTemplateAsync(int orgItemId)
        {
            return await Task.Run(() => _base.GetDisableUserOptionsTemplate(orgItemId));
        }

        public async Task DisableOrganizationUserAccountExtAsync(int orgItemId, int accountId, DisableUserOptions options)
        {
            // Extended disable with options is asynchronous on the controller, while the plain
            // DisableOrganizationUserAccount above runs through Task.Run.
            await _base.DisableOrganizationUserAccountExt(orgItemId, accountId, options);
        }

        /// <summary>
        /// Reads a bool flag for one account.
        /// </summary>
        public async Task<bool> DoNotDisableUserOnUkgStatusAsync(int accountId)
        {
            return await Task.Run(() => _base.DoNotDisableUserOnUkgStatus(accountId));
        }

        /// <summary>
        /// Setter for the flag read above.
        /// </summary>
        public async Task SetDoNotDisableUserOnUkgStatusAsync(int accountId, bool doNotDisableUserOnUkgStatus)
        {
            await Task.Run(() => _base.SetDoNotDisableUserOnUkgStatus(accountId, doNotDisableUserOnUkgStatus));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task RevokeSignInSessionsAsync(int orgItemId, int accountId)
        {
            await Task.Run(() => _base.RevokeSignInSessions(orgItemId, accountId));
        }

        /// <summary>
        /// Reads the disclaimer settings for one item.
        /// </summary>
        public async Task<ExchangeDisclaimerSettings> GetOrganizationEmailDisclaimerSettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetOrganizationEmailDisclaimerSettings(itemId));
        }

        /// <summary>
        /// Awaited directly. The bytes come back as the controller built them.
        /// </summary>
        public async Task<byte[]> GetLocationsReportExcelDataAsync(int itemId)
        {
            return await _base.GetLocationsReportExcelData(itemId);
        }

        /// <summary>
        /// Awaited directly. The int count is returned unchanged.
        /// </summary>
        public async Task<int> GetOrganizationDeletedUsersCountAsync(int orgItemId)
        {
            return await _base.GetOrganizationDeletedUsersCount(orgItemId);
        }

        /// <summary>
        /// Same counting pattern as the deleted-user count above.
        /// </summary>
        public async Task<int> GetOrganizationUsersCountAsync(int orgItemId)
        {
            return await _base.GetOrganizationUsersCount(orgItemId);
        }

        /// <summary>
        /// Same counting pattern, awaited directly.
        /// </summary>
        public async Task<int> GetOrganizationActiveUsersCountAsync(int orgItemId)
        {
            return await _base.GetOrganizationActiveUsersCount(orgItemId);
        }

        /// <summary>
        /// propertyName is forwarded as a raw string. The values array is returned unchanged.
        /// </summary>
        public async Task<string[]> GetPropertyValuesForAllUsersInOrganizationAsync(int orgItemId, string propertyName)
        {
            return await Task.Run(() => _base.GetPropertyValuesForAllUsersInOrganization(orgItemId, propertyName));
        }

        /// <summary>
        /// Same counting pattern, awaited directly.
        /// </summary>
        public async Task<int> GetOrganizationDisabledUsersCountAsync(int orgItemId)
        {
            return await _base.GetOrganizationDisabledUsersCount(orgItemId);
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task UpdateSecurityComplianceMfaStateForUserAsync(int itemId, int accountId)
        {
            await Task.Run(() => _base.UpdateSecurityComplianceMfaStateForUser(itemId, accountId));
        }



        /// <summary>
        /// Reads the setup object for one account.
        /// </summary>
        public async Task<AuthOtpSetup> GetAuthOtpSetupAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() => _base.GetAuthOtpSetup(orgItemId, accountId));
        }

        /// <summary>
        /// secret and code are adjacent strings. The bool result is the controller's.
        /// </summary>
        public async Task<bool> SetAuthOtpSetupAsync(int orgItemId, int accountId, string secret, string code)
        {
            return await Task.Run(() => _base.SetAuthOtpSetup(orgItemId, accountId, secret, code));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task ResetAuthOtpSetupAsync(int orgItemId, int accountId)
        {
            await Task.Run(() => _base.ResetAuthOtpSetup(orgItemId, accountId));
        }

        /// <summary>
        /// Returns the controller's bool answer.
        /// </summary>
        public async Task<bool> HasAuthOtpAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() => _base.HasAuthOtp(orgItemId, accountId));
        }

        /// <summary>
        /// Returns only completion. A failure surfaces as an exception on await.
        /// </summary>
        public async Task RevokeAllUserSessionsAsync(int orgItemId, int accountId)
        {
            await Task.Run(() => _base.RevokeAllUserSessions(orgItemId, accountId));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task DisableUserDevicesAsync(int orgItemId, int accountId)
        {
            await Task.Run(() => _base.DisableUserDevices(orgItemId, accountId));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task RemoveFromAllGroupsAsync(int orgItemId, int accountId)
        {
            await Task.Run(() => _base.RemoveFromAllGroups(orgItemId, accountId));
        }

        /// <summary>
        /// Returns the role array for one item.
        /// </summary>
        public async Task<UserRoleDefinition[]> GetUserRolesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetUserRoles(itemId));
        }

        /// <summary>
        /// Reads one role by item id and role id.
        /// </summary>
        public async Task<UserRoleDefinition> GetUserRoleAsync(int itemId, int userRoleId)
        {
            return await Task.Run(() => _base.GetUserRole(itemId, userRoleId));
        }

        /// <summary>
        /// Returns the reference array unchanged.
        /// </summary>
        public async Task<UserRoleReference[]> GetUserRoleReferencesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetUserRoleReferences(itemId));
        }

        /// <summary>
        /// sourceTemplateId defaults to null and is forwarded as null when omitted.
        /// </summary>
        public async Task<int> AddOrUpdateUserRoleAsync(int itemId, UserRoleDefinition userRole, int? sourceTemplateId = null)
        {
            return await Task.Run(() => _base.AddOrUpdateUserRole(itemId, userRole, sourceTemplateId));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task RemoveUserRoleAsync(int itemId, int userRoleId)
        {
            await Task.Run(() => _base.RemoveUserRole(itemId, userRoleId));
        }

        /// <summary>
        /// Returns the controller's string array.
        /// </summary>
        public async Task<string[]> GetDepartmentsFromUserRolesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetDepartmentsFromUserRoles(itemId));
        }

        /// <summary>
        /// Same shape as the departments call above.
        /// </summary>
        public async Task<string[]> GetJobTitlesFromUserRolesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetJobTitlesFromUserRoles(itemId));
        }

        /// <summary>
        /// Returns the rule array for one item.
        /// </summary>
        public async Task<UserRoleDefinition[]> GetUserCreationRulesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetUserCreationRules(itemId));
        }

        /// <summary>
        /// Returns the bool answer.
        /// </summary>
        public async Task<bool> HasUserRolesAsync(int itemId)
        {
            return await Task.Run(() => _base.HasUserRoles(itemId));
        }

        /// <summary>
        /// jobTitle and department are adjacent strings. The id array is returned unchanged.
        /// </summary>
        public async Task<int[]> GetMatchingUserRoleIdsAsync(int itemId, string jobTitle, string department, int locationId)
        {
            return await Task.Run(() => _base.GetMatchingUserRoleIds(itemId, jobTitle, department, locationId));
        }

        /// <summary>
        /// userRoleIds is the caller's array. The merge result is returned as is.
        /// </summary>
        public async Task<UserRoleMergeResult> MergeUserRolesAsync(int itemId, int[] userRoleIds)
        {
            return await Task.Run(() => _base.MergeUserRoles(itemId, userRoleIds));
        }

        /// <summary>
        /// Returns the assignments for one account.
        /// </summary>
        public async Task<UserRoleReference[]> GetUserRoleAssignmentsAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetUserRoleAssignments(itemId, accountId));
        }

        /// <summary>
        /// Awaited directly. sourceDetail defaults to null.
        /// </summary>
        public async Task AssignUserRolesOnCreateAsync(int itemId, int accountId, int[] userRoleIds, string sourceDetail = null)
        {
            await _base.AssignUserRolesOnCreate(itemId, accountId, userRoleIds, sourceDetail);
        }

        /// <summary>
        /// Returns the details array for one account.
        /// </summary>
        public async Task<UserRoleAssignmentInfo[]> GetUserRoleAssignmentDetailsAsync(int itemId, int accountId)
        {
            return await Task.Run(() => _base.GetUserRoleAssignmentDetails(itemId, accountId));
        }

        /// <summary>
        /// Returns the users assigned to a role.
        /// </summary>
        public async Task<UserRoleAssignedUser[]> GetUserRoleAssignedUsersAsync(int itemId, int userRoleId)
        {
            return await Task.Run(() => _base.GetUserRoleAssignedUsers(itemId, userRoleId));
        }

        /// <summary>
        /// Returns the ids as the controller's array.
        /// </summary>
        public async Task<int[]> GetUsersWithUserRoleIdsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetUsersWithUserRoleIds(itemId));
        }

        public async Task<UserRoleAssignmentHistoryEntry[]> GetUserRoleAssignmentHistoryAsync(int itemId, int? accountId = null, int? userRoleId = null, int top = 100)
        {
            // top defaults to 100 history entries. A null accountId or userRoleId is forwarded as
            // null, leaving any filtering to the controller.
            return await Task.Run(() => _base.GetUserRoleAssignmentHistory(itemId, accountId, userRoleId, top));
        }

        /// <summary>
        /// Returns the report rows as the controller's array.
        /// </summary>
        public async Task<UserRoleDriftReportRow[]> GetUserRolesDriftReportAsync(int itemId)
        {
            return await Task.Run(() => _base.GetUserRolesDriftReport(itemId));
        }

        /// <summary>
        /// Takes the same inputs as GetMatchingUserRoleIdsAsync, but returns explanations instead
        /// of ids.
        /// </summary>
        public async Task<UserRoleMatchExplanation[]> ExplainUserRoleMatchAsync(int itemId, string jobTitle, string department, int locationId)
        {
            return await Task.Run(() => _base.ExplainUserRoleMatch(itemId, jobTitle, department, locationId));
        }

        /// <summary>
        /// Awaited directly. The result is returned unchanged.
        /// </summary>
        public async Task<UserRoleComplianceResult> CheckUserRolesComplianceAsync(int itemId, int accountId)
        {
            return await _base.CheckUserRolesCompliance(itemId, accountId);
        }

        /// <summary>
        /// Awaited directly. The preview is not applied here.
        /// </summary>
        public async Task<UserRoleChangePreview> PreviewAssignUserRoleAsync(int itemId, int accountId, int userRoleId)
        {
            return await _base.PreviewAssignUserRole(itemId, accountId, userRoleId);
        }

        /// <summary>
        /// Mirror of the assign preview above.
        /// </summary>
        public async Task<UserRoleChangePreview> PreviewRemoveUserRoleAsync(int itemId, int accountId, int userRoleId)
        {
            return await _base.PreviewRemoveUserRole(itemId, accountId, userRoleId);
        }

        /// <summary>
        /// changeKeys is the caller's array, forwarded as given.
        /// </summary>
        public async Task<UserRoleApplyResult> AssignUserRoleAsync(int itemId, int accountId, int userRoleId, string[] changeKeys)
        {
            return await _base.AssignUserRole(itemId, accountId, userRoleId, changeKeys);
        }

        /// <summary>
        /// Mirror of the assign call, with the same argument order.
        /// </summary>
        public async Task<UserRoleApplyResult> UnassignUserRoleAsync(int itemId, int accountId, int userRoleId, string[] changeKeys)
        {
            return await _base.UnassignUserRole(itemId, accountId, userRoleId, changeKeys);
        }

        /// <summary>
        /// issueKeys is the caller's array, forwarded as given.
        /// </summary>
        public async Task<UserRoleApplyResult> FixUserRoleIssuesAsync(int itemId, int accountId, string[] issueKeys)
        {
            return await _base.FixUserRoleIssues(itemId, accountId, issueKeys);
        }

        public async Task<System.Collections.Generic.IList<UserRoleBulkResult>> AssignUserRoleBulkAsync(int itemId, int[] accountIds, int userRoleId, bool includeLicenses = false)
        {
            // ToList runs in this async method before the controller call. A null accountIds
            // becomes a faulted task with ArgumentNullException rather than an exception at the
            // call site.
            return await _base.AssignUserRoleBulk(itemId, accountIds.ToList(), userRoleId, includeLicenses);
        }

        public async Task<System.Collections.Generic.IList<UserRoleBulkResult>> UnassignUserRoleBulkAsync(int itemId, int[] accountIds, int userRoleId)
        {
            // Same list conversion as the bulk assign, with the same null behaviour.
            return await _base.UnassignUserRoleBulk(itemId, accountIds.ToList(), userRoleId);
        }

        public async Task<UserRoleBulkCheckSummary> CheckUserRolesComplianceBulkAsync(int itemId, int[] accountIds)
        {
            // Same list conversion as the other bulk user role calls.
            return await _base.CheckUserRolesComplianceBulk(itemId, accountIds.ToList());
        }

        /// <summary>
        /// Same list conversion as the other bulk calls. A null accountIds faults the task.
        /// </summary>
        public async Task<UserRoleBulkFixPreview> PreviewFixUserRoleIssuesBulkAsync(int itemId, int[] accountIds)
        {
            return await _base.PreviewFixUserRoleIssuesBulk(itemId, accountIds.ToList());
        }

        public async Task<System.Collections.Generic.IList<UserRoleBulkResult>> FixUserRoleIssuesBulkAsync(int itemId, int[] accountIds, string[] excludedKinds, bool includeLicenses = false)
        {
            // excludedKinds is passed as an array while accountIds is converted to a list.
            // includeLicenses defaults to false.
            return await _base.FixUserRoleIssuesBulk(itemId, accountIds.ToList(), excludedKinds, includeLicenses);
        }

        public async Task<System.Collections.Generic.IList<UserRoleBulkResult>> AssignUserRoleRecordOnlyAsync(int itemId, int[] accountIds, int userRoleId)
        {
            // Record-only variant of the bulk assign, with the same list conversion and null
            // behaviour.
            return await _base.AssignUserRoleRecordOnly(itemId, accountIds.ToList(), userRoleId);
        }

        /// <summary>
        /// Returns the templates for one user.
        /// </summary>
        public async Task<UserRoleTemplate[]> GetUserRoleTemplatesAsync(int userId)
        {
            return await Task.Run(() => _base.GetUserRoleTemplates(userId));
        }

        /// <summary>
        /// Reads one template by user id and template id.
        /// </summary>
        public async Task<UserRoleTemplate> GetUserRoleTemplateAsync(int userId, int templateId)
        {
            return await Task.Run(() => _base.GetUserRoleTemplate(userId, templateId));
        }

        /// <summary>
        /// Returns the controller's int result.
        /// </summary>
        public async Task<int> AddOrUpdateUserRoleTemplateAsync(int userId, UserRoleDefinition template)
        {
            return await Task.Run(() => _base.AddOrUpdateUserRoleTemplate(userId, template));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task RemoveUserRoleTemplateAsync(int userId, int templateId)
        {
            await Task.Run(() => _base.RemoveUserRoleTemplate(userId, templateId));
        }

        public async Task<UserRoleTemplateApplyResult> ApplyUserRoleTemplateAsync(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false)
        {
            // allOrganizations and overwriteLocalChanges both default to false, so omitting them
            // applies the template only to the listed service levels and organizations. Both
            // arrays are forwarded unchanged.
            return await Task.Run(() => _base.ApplyUserRoleTemplate(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges));
        }

        /// <summary>
        /// Takes the same arguments as the apply call, without overwriteLocalChanges.
        /// </summary>
        public async Task<UserRoleTemplateApplyResult> PreviewUserRoleTemplatePushAsync(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false)
        {
            return await Task.Run(() => _base.PreviewUserRoleTemplatePush(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations));
        }

        public async Task<UserRoleTemplatePushStatus> StartUserRoleTemplatePushAsync(int userId, int templateId,
            int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false,
            bool overwriteLocalChanges = false, bool preview = false)
        {
            // Returns a push status rather than a result. Progress is read back through
            // GetUserRoleTemplatePushStatusAsync using the push id held by the controller. preview
            // defaults to false.
            return await Task.Run(() => _base.StartUserRoleTemplatePush(
                userId, templateId, serviceLevelIds, orgItemIds,
                allOrganizations, overwriteLocalChanges, preview));
        }

        /// <summary>
        /// pushId is the string identifying a push started by StartUserRoleTemplatePushAsync. It is
        /// forwarded unchanged.
        /// </summary>
        public async Task<UserRoleTemplatePushStatus> GetUserRoleTemplatePushStatusAsync(int userId, string pushId)
        {
            return await Task.Run(() => _base.GetUserRoleTemplatePushStatus(userId, pushId));
        }

        /// <summary>
        /// Returns the templates for one organization.
        /// </summary>
        public async Task<UserRoleDefinition[]> GetSelfServiceTemplatesForOrgAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSelfServiceTemplatesForOrg(itemId));
        }

        /// <summary>
        /// Returns the resolve result unchanged.
        /// </summary>
        public async Task<UserRoleTemplateResolveResult> ResolveSelfServiceTemplateForOrgAsync(int itemId, int templateId)
        {
            return await Task.Run(() => _base.ResolveSelfServiceTemplateForOrg(itemId, templateId));
        }

        /// <summary>
        /// Returns the comparison for one role.
        /// </summary>
        public async Task<UserRoleTemplateComparison> GetUserRoleTemplateComparisonAsync(int itemId, int userRoleId)
        {
            return await Task.Run(() => _base.GetUserRoleTemplateComparison(itemId, userRoleId));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task DetachUserRoleFromTemplateAsync(int itemId, int userRoleId)
        {
            await Task.Run(() => _base.DetachUserRoleFromTemplate(itemId, userRoleId));
        }

        /// <summary>
        /// Takes the role id and then the template id. Both are ints.
        /// </summary>
        public async Task AdoptUserRoleTemplateAsync(int itemId, int userRoleId, int templateId)
        {
            await Task.Run(() => _base.AdoptUserRoleTemplate(itemId, userRoleId, templateId));
        }

        /// <summary>
        /// Returns the organizations for a template.
        /// </summary>
        public async Task<UserRoleTemplateOrganization[]> GetUserRoleTemplateOrganizationsAsync(int userId, int templateId)
        {
            return await Task.Run(() => _base.GetUserRoleTemplateOrganizations(userId, templateId));
        }

        /// <summary>
        /// Returns the target organizations for a user.
        /// </summary>
        public async Task<UserRoleTemplateTargetOrganization[]> GetUserRoleTemplateTargetOrganizationsAsync(int userId)
        {
            return await Task.Run(() => _base.GetUserRoleTemplateTargetOrganizations(userId));
        }

        public async Task<int> ScheduleOrgUserDeferredOnOffAsync(int orgItemId, int accountId, DateTime scheduleDate, bool activate)
        {
            // scheduleDate is forwarded as given, with no time zone conversion at this level.
            // activate selects whether the scheduled change turns the account on or off.
            return await Task.Run(() => _base.ScheduleOrgUserDeferredOnOff(orgItemId, accountId, scheduleDate, activate));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task CancelScheduledOrgUserDeferredOnOffAsync(int accountId)
        {
            await Task.Run(() => _base.CancelScheduledOrgUserDeferredOnOff(accountId));
        }

        /// <summary>
        /// Null passes through when no schedule exists.
        /// </summary>
        public async Task<ScheduleInfo> GetScheduledOrgUserDeferredOnOffAsync(int accountId)
        {
            return await Task.Run(() => _base.GetScheduledOrgUserDeferredOnOff(accountId));
        }

        public async Task<ScheduleInfo[]> GetAllOrgUserDeferredOnOffSchedulesAsync(int orgItemId)
        {
            // A null schedule list from the controller throws ArgumentNullException from ToArray.
            return (await Task.Run(() => _base.GetAllOrgUserDeferredOnOffSchedules(orgItemId))).ToArray();
        }

        public async Task<PagedData<PendingActiveUserRequest>> GetPendingActiveUserRequestsAsync(int orgId, DataQueryOptions queryOptions)
        {
            // Pending-request calls that touch requests are awaited directly because the
            // controller versions are asynchronous. The feature flag check and the settings reads
            // still go through Task.Run.
            return await _base.GetPendingActiveUserRequests(orgId, queryOptions);
        }

        /// <summary>
        /// Returns the controller's bool.
        /// </summary>
        public async Task<bool> IsPendingActiveUserRequestsEnabledAsync()
        {
            return await Task.Run(() => _base.IsPendingActiveUserRequestsEnabled());
        }

        /// <summary>
        /// Awaited directly. Returns only completion.
        /// </summary>
        public async Task ApproveActiveUserRequestAsync(int requestId)
        {
            await _base.ApproveActiveUserRequest(requestId);
        }

        /// <summary>
        /// rejectionReason is forwarded as given.
        /// </summary>
        public async Task RejectActiveUserRequestAsync(int requestId, string rejectionReason)
        {
            await _base.RejectActiveUserRequest(requestId, rejectionReason);
        }

        /// <summary>
        /// Awaited directly. Null passes through.
        /// </summary>
        public async Task<ActiveUserRequestDetails> GetActiveUserRequestByIdAsync(int requestId)
        {
            return await _base.GetActiveUserRequestById(requestId);
        }

        public async Task<Result<int>> AddCreateUserRequestAsync(CreateActiveUserRequestData data)
        {
            // The controller's Result wrapper is returned unchanged, so failures reported inside
            // it do not raise exceptions here.
            return await _base.AddCreateUserRequest(data);
        }

        /// <summary>
        /// Returns the required-fields object unchanged.
        /// </summary>
        public async Task<CreateUserAutomationIntegrationRequiredFields> GetCreateUserAutomationIntegrationRequiredFieldsAsync(int orgId)
        {
            return await Task.Run(() => _base.GetCreateUserAutomationIntegrationRequiredFields(orgId));
        }

        /// <summary>
        /// Returns the controller's bool.
        /// </summary>
        public async Task<bool> GetCreateUserAutoApproveAsync(int orgId)
        {
            return await Task.Run(() => _base.GetCreateUserAutoApprove(orgId));
        }

        /// <summary>
        /// Returns the name string unchanged.
        /// </summary>
        public async Task<string> GetPasswordResetTokenUserNameAsync(Guid token)
        {
            return await Task.Run(() => _base.GetPasswordResetTokenUserName(token));
        }

        /// <summary>
        /// Returns the token object, or null when the controller has none.
        /// </summary>
        public async Task<AccessToken> GetUserVerificationAccessTokenAsync(Guid token)
        {
            return await Task.Run(() => _base.GetUserVerificationAccessToken(token));
        }

        /// <summary>
        /// Returns the ResultObject unchanged.
        /// </summary>
        public async Task<ResultObject> SendUserVerificationPinCodeSmsAsync(Guid token)
        {
            return await Task.Run(() => _base.SendUserVerificationPinCodeSms(token));
        }

        /// <summary>
        /// The code string is not checked here.
        /// </summary>
        public async Task<bool> CheckUserVerificationPinCodeAsync(Guid token, string code)
        {
            return await Task.Run(() => _base.CheckUserVerificationPinCode(token, code));
        }

        /// <summary>
        /// Both enum values are forwarded as given.
        /// </summary>
        public async Task CreateUserVerificationAsync(Guid token, UserVerificationMethod verificationMethod, UserVerificationStatus status)
        {
            await Task.Run(() => _base.CreateUserVerification(token, verificationMethod, status));
        }

        /// <summary>
        /// isSuccess is forwarded with the id.
        /// </summary>
        public async Task SendUserVerificationNotificationEmailAsync(Guid accessTokenId, bool isSuccess)
        {
            await Task.Run(() => _base.SendUserVerificationNotificationEmail(accessTokenId, isSuccess));
        }

        /// <summary>
        /// Returns only completion.
        /// </summary>
        public async Task DeleteUserVerificationAccessTokenAsync(Guid accessToken)
        {
            await Task.Run(() => _base.DeleteUserVerificationAccessToken(accessToken));
        }

        /// <summary>
        /// Returns the info object unchanged.
        /// </summary>
        public async Task<VerifiedIdPresentationInfo> CreateVerifiedIdPresentationRequestAsync(Guid token)
        {
            return await Task.Run(() => _base.CreateVerifiedIdPresentationRequest(token));
        }

        /// <summary>
        /// Returns the status object as the controller reports it.
        /// </summary>
        public async Task<VerifiedIdPresentationInfo> GetVerifiedIdPresentationStatusAsync(Guid token)
        {
            return await Task.Run(() => _base.GetVerifiedIdPresentationStatus(token));
        }

        /// <summary>
        /// Returns the controller's bool.
        /// </summary>
        public async Task<bool> IsVerifiedIdAllowedForTokenAsync(Guid token)
        {
            return await Task.Run(() => _base.IsVerifiedIdAllowedForToken(token));
        }


        /// <summary>
        /// Returns the controller's array without copying it.
        /// </summary>
        public async Task<OrganizationUser[]> GetMigrationDestinationUsersAsync(int orgItemId)
        {
            return await Task.Run(() => _base.GetMigrationDestinationUsers(orgItemId));
        }
    }
}
