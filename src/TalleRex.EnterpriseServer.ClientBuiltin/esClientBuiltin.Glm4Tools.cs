/*
 * Gives asynchronous counterparts of the _base object's operations for tenant applications, Entra
 * authentication methods, user sync, licenses, roles and imports. Arguments are passed through,
 * converted between arrays and lists where the signatures differ. Two forms are used. Where the
 * _base method is synchronous, the wrapper runs it inside Task.Run, so it executes on a
 * thread-pool thread while the caller awaits. Where the _base method already returns an awaitable,
 * the wrapper awaits it directly. An exception from a _base call surfaces when the returned task
 * is awaited. The wrappers keep no state of their own.
 */
using System;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esMicrosoftOnlineServices
    {
        /// <summary>
        /// Task.Run moves the synchronous _base call onto a thread-pool thread, and the
        /// ResultObject it returns is handed back unchanged when the task completes. If _base
        /// throws, the exception is stored in the task and rethrown at the caller's await, not when
        /// this method is called.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AdjustTenantApplicationAsync(int itemId, string refreshToken) => await Task.Run(delegate
        {
            return _base.AdjustTenantApplication(itemId, refreshToken);
        });

        /// <summary>
        /// No Task.Run here, because the _base method already returns an awaitable string, so the
        /// wrapper awaits it directly. Any work _base does before handing back its task still runs
        /// on the caller's thread.
        /// </summary>
        public async Task<string> GetTenantAdminRefreshTokenAsync(int itemId, string tenantId, string authorizationCode, string redirectUri) => await _base.GetTenantAdminRefreshToken(itemId, tenantId, authorizationCode, redirectUri);

        /// <summary>
        /// The anonymous delegate returns a bool, so the Func overload of Task.Run is chosen and
        /// the awaited task yields that bool.
        /// </summary>
        public async Task<bool> CheckApplicationExistenceAsync(int itemId) => await Task.Run(delegate
        {
            return _base.CheckApplicationExistence(itemId);
        });

        /// <summary>
        /// This delegate returns nothing, so the Action overload of Task.Run is used. The resulting
        /// Task only signals completion or carries the exception thrown by _base.
        /// </summary>
        public async Task AddApplicationApiPermissionsAsync(int itemId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppPermissionsScope permissionsScope) => await Task.Run(delegate
        {
            _base.AddApplicationApiPermissions(itemId, permissionsScope);
        });

        /// <summary>
        /// The delegate captures the tenant-admin refresh token and forwards it as given. A null or
        /// empty token reaches _base unchanged, since no check is made here.
        /// </summary>
        public async Task AddApplicationApiPermissionsOnBehalfOfTenantAdminAsync(int itemId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken) => await Task.Run(delegate
        {
            _base.AddApplicationApiPermissionsOnBehalfOfTenantAdmin(itemId, permissionsScope, tenantAdminRefreshToken);
        });

        public async Task<bool> RemoveApplicationApiPermissionsAsync(int itemId) => await Task.Run(delegate
        {
            return _base.RemoveApplicationApiPermissions(itemId);
        });

        /// <summary>
        /// Each OnBehalfOfTenantAdmin wrapper in this group differs from its plain counterpart only
        /// by forwarding the extra tenantAdminRefreshToken argument.
        /// </summary>
        public async Task<bool> RemoveApplicationApiPermissionsOnBehalfOfTenantAdminAsync(int itemId, string tenantAdminRefreshToken) => await Task.Run(delegate
        {
            return _base.RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        });

        /// <summary>
        /// Completion of this Task means only that the synchronous _base call returned. No
        /// credential data comes back through this wrapper.
        /// </summary>
        public async Task RegenerateApplicationCredentialsAsync(int itemId) => await Task.Run(delegate
        {
            _base.RegenerateApplicationCredentials(itemId);
        });

        /// <summary>
        /// The string array from _base is returned as the same reference, so a null or empty array
        /// passes straight through to the caller.
        /// </summary>
        public async Task<string[]> GetMissingMailboxArchiveExportPermissionsAsync(int itemId) => await Task.Run(delegate
        {
            return _base.GetMissingMailboxArchiveExportPermissions(itemId);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppPermissionsScope> GetApiPermissionsScopeAsync(int itemId) => await Task.Run(delegate
        {
            return _base.GetApiPermissionsScope(itemId);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppPermissionsScope> GetApiPermissionsScopeOnBehalfOfTenantAdminAsync(int itemId, string tenantAdminRefreshToken) => await Task.Run(delegate
        {
            return _base.GetApiPermissionsScopeOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        });

        public async Task AssignRolesForTenantApplicationAsync(int itemId) => await Task.Run(delegate
        {
            _base.AssignRolesForTenantApplication(itemId);
        });

        public async Task AssignRolesForTenantApplicationOnBehalfOfTenantAdminAsync(int itemId, string tenantAdminRefreshToken) => await Task.Run(delegate
        {
            _base.AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        });

        public async Task DeleteRolesForTenantApplicationAsync(int itemId) => await Task.Run(delegate
        {
            _base.DeleteRolesForTenantApplication(itemId);
        });

        public async Task DeleteRolesForTenantApplicationOnBehalfOfTenantAdminAsync(int itemId, string tenantAdminRefreshToken) => await Task.Run(delegate
        {
            _base.DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        });

        /// <summary>
        /// The authentication-method wrappers from here through
        /// DeleteWindowsHelloForBusinessAuthMethodAsync all await _base directly, with no Task.Run.
        /// Each passes orgItemId and userPrincipalName first, followed by the method-specific
        /// values.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.EmailAuthMethod> CreateEmailAuthMethodAsync(int orgItemId, string userPrincipalName, string emailAddress) => await _base.CreateEmailAuthMethod(orgItemId, userPrincipalName, emailAddress);

        public async Task DeleteEmailAuthMethodAsync(int orgItemId, string userPrincipalName, string emailMethodId) => await _base.DeleteEmailAuthMethod(orgItemId, userPrincipalName, emailMethodId);

        /// <summary>
        /// The phoneType enum value is forwarded with the number in a single call. The wrapper
        /// neither formats nor checks phoneNumber.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.PhoneAuthMethod> CreatePhoneAuthMethodAsync(int orgItemId, string userPrincipalName, string phoneNumber, TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.AuthPhoneType phoneType) => await _base.CreatePhoneAuthMethod(orgItemId, userPrincipalName, phoneNumber, phoneType);

        public async Task DeletePhoneAuthMethodAsync(int orgItemId, string userPrincipalName, string phoneMethodId) => await _base.DeletePhoneAuthMethod(orgItemId, userPrincipalName, phoneMethodId);

        /// <summary>
        /// The enable and disable wrappers share one signature and differ only in which _base
        /// method receives phoneMethodId.
        /// </summary>
        public async Task PhoneAuthMethodEnableSmsSignInAsync(int orgItemId, string userPrincipalName, string phoneMethodId) => await _base.PhoneAuthMethodEnableSmsSignIn(orgItemId, userPrincipalName, phoneMethodId);

        public async Task PhoneAuthMethodDisableSmsSignInAsync(int orgItemId, string userPrincipalName, string phoneMethodId) => await _base.PhoneAuthMethodDisableSmsSignIn(orgItemId, userPrincipalName, phoneMethodId);

        /// <summary>
        /// All three optional settings are nullable and forwarded as they are, so a null lifetime,
        /// single-use flag or start time reaches _base as null. This wrapper supplies no default
        /// for any of them.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethodAsync(int orgItemId, string userPrincipalName, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime) => await _base.CreateTemporaryAccessPassAuthMethod(orgItemId, userPrincipalName, lifeTimeMinutes, isUsableOnce, startDateTime);

        public async Task DeleteTemporaryAccessPassAuthMethodAsync(int orgItemId, string userPrincipalName, string temporaryAccessPassMethodId) => await _base.DeleteTemporaryAccessPassAuthMethod(orgItemId, userPrincipalName, temporaryAccessPassMethodId);

        public async Task DeleteFido2AuthMethodAsync(int orgItemId, string userPrincipalName, string methodId) => await _base.DeleteFido2AuthMethod(orgItemId, userPrincipalName, methodId);

        public async Task DeleteMicrosoftAuthenticatorAuthMethodAsync(int orgItemId, string userPrincipalName, string methodId) => await _base.DeleteMicrosoftAuthenticatorAuthMethod(orgItemId, userPrincipalName, methodId);

        public async Task DeleteSoftwareOathAuthMethodAsync(int orgItemId, string userPrincipalName, string methodId) => await _base.DeleteSoftwareOathAuthMethod(orgItemId, userPrincipalName, methodId);

        public async Task DeleteWindowsHelloForBusinessAuthMethodAsync(int orgItemId, string userPrincipalName, string methodId) => await _base.DeleteWindowsHelloForBusinessAuthMethod(orgItemId, userPrincipalName, methodId);

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SynchronizeAadUsersAdditionalAttributesAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.SynchronizeAadUsersAdditionalAttributes(itemId, accountId);
        });

        public async Task<bool> IsO365AccountWithOnPremiseSyncDisabledAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.IsO365AccountWithOnPremiseSyncDisabled(itemId, accountId);
        });

        /// <summary>
        /// offerIdRegex is passed as a plain string and is neither parsed nor validated here, so
        /// any effect of a malformed pattern arises inside _base. The schedule-task check below
        /// forwards the same two arguments.
        /// </summary>
        public async Task<bool> CheckExistenceActiveTaskForProcessLicensesAsync(int itemId, string offerIdRegex) => await Task.Run(delegate
        {
            return _base.CheckExistenceActiveTaskForProcessLicenses(itemId, offerIdRegex);
        });

        public async Task<bool> CheckExistenceActiveScheduleTaskForProcessLicensesAsync(int itemId, string offerIdRegex) => await Task.Run(delegate
        {
            return _base.CheckExistenceActiveScheduleTaskForProcessLicenses(itemId, offerIdRegex);
        });

        /// <summary>
        /// From here through LastVerificationSecondsAgoBatchAsync, the _base methods return
        /// awaitables, so each wrapper awaits them directly instead of using Task.Run.
        /// </summary>
        public async Task<bool> CheckDeltaLinkFailedAsync(int orgItemId) => await _base.CheckDeltaLinkFailed(orgItemId);

        public async Task ResetDeltaLinkAsync(int orgItemId) => await _base.ResetDeltaLink(orgItemId);

        public async Task<bool> BeginTwoWayAuthenticationAsync(int orgItemId, int accountId) => await _base.BeginTwoWayAuthentication(orgItemId, accountId);

        public async Task<bool> CheckGetUserAuthenticatorMethodAsync(int orgItemId, int accountId) => await _base.CheckGetUserAuthenticatorMethod(orgItemId, accountId);

        public async Task<TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.UserVerificationInfo> LastVerificationSecondsAgoAsync(int orgItemId, int accountId) => await _base.LastVerificationSecondsAgo(orgItemId, accountId);

        /// <summary>
        /// The batch form sends the whole accountIds array in one call and returns the dictionary
        /// from _base unchanged. Duplicate ids and null arrays are not filtered here.
        /// </summary>
        public async Task<System.Collections.Generic.Dictionary<int, TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.UserVerificationInfo>> LastVerificationSecondsAgoBatchAsync(int orgItemId, int[] accountIds) => await _base.LastVerificationSecondsAgoBatch(orgItemId, accountIds);

        public async Task<TalleRex.Providers.Base.ResultObjects.IntResult> SetUserSynchronizationWithO365Async(int itemId, int accountId, bool syncStatus) => await Task.Run(delegate
        {
            return _base.SetUserSynchronizationWithO365(itemId, accountId, syncStatus);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.IntResult> RecreateO365AccountAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.RecreateO365Account(itemId, accountId);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SetO365UserPasswordAsync(int itemId, int accountId, string password) => await Task.Run(delegate
        {
            return _base.SetO365UserPassword(itemId, accountId, password);
        });

        /// <summary>
        /// accountIds and syncStatus go to _base in one synchronous call on a pool thread, and the
        /// int it returns is passed back as produced.
        /// </summary>
        public async Task<int> RunSyncUsersWithO365TaskAsync(int itemId, int[] accountIds, bool syncStatus) => await Task.Run(delegate
        {
            return _base.RunSyncUsersWithO365Task(itemId, accountIds, syncStatus);
        });

        /// <summary>
        /// The lambda's result is awaited first, and ToArray is then applied to fit the
        /// O365UserLicense[] return type. The conversion runs in the continuation after the await,
        /// not on the pool thread.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[]> GetUserO365LicensesAsync(int itemId, int accountId, bool useExtraData, bool withFullOfferPath) => (await Task.Run(() => _base.GetUserO365Licenses(itemId, accountId, useExtraData, withFullOfferPath))).ToArray();

        /// <summary>
        /// The per-account dictionary from _base is returned unchanged, with no conversion like the
        /// one in the single-account form above.
        /// </summary>
        public async Task<System.Collections.Generic.Dictionary<int, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[]>> GetUsersO365LicensesAsync(int itemId, int[] accountIds, bool withFullOfferPath) => await Task.Run(delegate
        {
            return _base.GetUsersO365Licenses(itemId, accountIds, withFullOfferPath);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ResourceGroup[]> GetOrgUsersO365ResourceGroupsAsync(int itemId) => await Task.Run(delegate
        {
            return _base.GetOrgUsersO365ResourceGroups(itemId);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteUserO365LicenseAsync(int itemId, int licenseId) => await Task.Run(delegate
        {
            return _base.DeleteUserO365License(itemId, licenseId);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteUserO365ExternalLicenseAsync(int itemId, int licenseId) => await Task.Run(delegate
        {
            return _base.DeleteUserO365ExternalLicense(itemId, licenseId);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateO365UserAttributesAsync(TalleRex.Providers.Base.HostedSolution.OrganizationUser orgUser, int itemId, int accountId, string managerAccountName) => await Task.Run(delegate
        {
            return _base.UpdateO365UserAttributes(orgUser, itemId, accountId, managerAccountName);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense> GetUserO365LicenseByIdAsync(int licenseId) => await Task.Run(delegate
        {
            return _base.GetUserO365LicenseById(licenseId);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateUserThumbnailPhotoAsync(int itemId, int accountId, byte[] photo) => await Task.Run(delegate
        {
            return _base.UpdateUserThumbnailPhoto(itemId, accountId, photo);
        });

        public async Task<byte[]> GetUserThumbnailPhotoAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.GetUserThumbnailPhoto(itemId, accountId);
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateAzureADUserMobilePhoneAsync(int itemId, int accountId, string mobilePhone) => await Task.Run(delegate
        {
            return _base.UpdateAzureADUserMobilePhone(itemId, accountId, mobilePhone);
        });

        /// <summary>
        /// The license to add and the id of the license to remove go to _base in one call, so the
        /// caller gets a single ResultObject for the pair.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ChangeUserO365LicenseAsync(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense licenseToAdd, int licenseToRemoveId) => await Task.Run(delegate
        {
            return _base.ChangeUserO365License(licenseToAdd, licenseToRemoveId);
        });

        /// <summary>
        /// Enumerable.ToList turns the licenses array into the List that _base takes, keeping the
        /// order; for example, an array of two licenses becomes a two-element list. A null array
        /// makes ToList throw ArgumentNullException inside the delegate, which shows up as a
        /// faulted task when awaited.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateUserO365LicensesAsync(int itemId, int accountId, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[] licenses) => await Task.Run(delegate
        {
            return _base.UpdateUserO365Licenses(itemId, accountId, System.Linq.Enumerable.ToList(licenses));
        });

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SyncUserO365LicensesAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.SyncUserO365Licenses(itemId, accountId);
        });

        /// <summary>
        /// The local and remote license reads below are separate _base calls, and the wrappers do
        /// not compare or merge their arrays.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[]> GetLocalO365UserLicensesAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.GetLocalO365UserLicenses(itemId, accountId);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[]> GetRemoteO365UserLicensesAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.GetRemoteO365UserLicenses(itemId, accountId);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[]> GetRemoteO365UserLicensesByUpnAsync(int itemId, string userPrincipalName) => await Task.Run(delegate
        {
            return _base.GetRemoteO365UserLicensesByUpn(itemId, userPrincipalName);
        });

        public async Task SetUserO365RolesAsync(int itemId, int accountId, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserRoles roles) => await Task.Run(delegate
        {
            _base.SetUserO365Roles(itemId, accountId, roles);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserRoles> GetUserO365RolesAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.GetUserO365Roles(itemId, accountId);
        });

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserRolesResult> SyncUserO365RolesAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.SyncUserO365Roles(itemId, accountId);
        });

        /// <summary>
        /// As in GetUserO365LicensesAsync, the result is converted with ToArray after the await to
        /// match the ExchangeAccount[] return type.
        /// </summary>
        public async Task<TalleRex.Providers.Base.HostedSolution.ExchangeAccount[]> GetO365UsersForImportAsync(int itemId) => (await Task.Run(() => _base.GetO365UsersForImport(itemId))).ToArray();

        public async Task<System.Collections.Generic.Dictionary<string, string>> GetAlternateEmailsForAllUsersAsync(int itemId) => await Task.Run(delegate
        {
            return _base.GetAlternateEmailsForAllUsers(itemId);
        });

        /// <summary>
        /// The same after-await ToArray conversion is used here, producing the string[] result.
        /// </summary>
        public async Task<string[]> GetO365UsersAsync(int itemId, string tenantId) => (await Task.Run(() => _base.GetO365Users(itemId, tenantId))).ToArray();

        /// <summary>
        /// The accounts array is converted with Enumerable.ToList before the call, as in
        /// UpdateUserO365LicensesAsync. locationId, serviceLevelId, selectedUser and
        /// forceResetPassword are passed on unchanged.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.IntResult> ImportO365UsersAsync(int itemId, TalleRex.Providers.Base.HostedSolution.ExchangeAccount[] accounts, int locationId, int serviceLevelId, TalleRex.EnterpriseServer.Base.Users.UserInfo selectedUser, bool forceResetPassword) => await Task.Run(delegate
        {
            return _base.ImportO365Users(itemId, System.Linq.Enumerable.ToList(accounts), locationId, serviceLevelId, selectedUser, forceResetPassword);
        });

        /// <summary>
        /// The argument conversion is the same as in ImportO365UsersAsync, but _base returns a
        /// plain int here instead of an IntResult.
        /// </summary>
        public async Task<int> RunImportAADUsersTaskAsync(int itemId, TalleRex.Providers.Base.HostedSolution.ExchangeAccount[] accounts, int locationId, int serviceLevelId, TalleRex.EnterpriseServer.Base.Users.UserInfo selectedUser, bool forceResetPassword) => await Task.Run(delegate
        {
            return _base.RunImportAADUsersTask(itemId, System.Linq.Enumerable.ToList(accounts), locationId, serviceLevelId, selectedUser, forceResetPassword);
        });

        public async Task SetExternalEmailAsync(int itemId, int accountId, string userPrincipalName, string primaryEmailAddress) => await Task.Run(delegate
        {
            _base.SetExternalEmail(itemId, accountId, userPrincipalName, primaryEmailAddress);
        });

        public async Task<bool> O365UserHasMailboxAsync(int itemId, string userPrincipalName) => await Task.Run(delegate
        {
            return _base.O365UserHasMailbox(itemId, userPrincipalName);
        });

        public async Task UpdateExchangeAccountAzureObjectIdAsync(int accountId, string azureObjectId) => await Task.Run(delegate
        {
            _base.UpdateExchangeAccountAzureObjectId(accountId, azureObjectId);
        });

        public async Task SetO365UserEnablingAsync(int itemId, int accountId, bool enabled) => await Task.Run(delegate
        {
            _base.SetO365UserEnabling(itemId, accountId, enabled);
        });

        /// <summary>
        /// The by-UPN form takes userPrincipalName and azureObjectId where SetO365UserEnablingAsync
        /// takes an accountId. Both are forwarded together with the enabled flag.
        /// </summary>
        public async Task SetO365UserEnablingByUpnAsync(int itemId, string userPrincipalName, string azureObjectId, bool enabled) => await Task.Run(delegate
        {
            _base.SetO365UserEnablingByUpn(itemId, userPrincipalName, azureObjectId, enabled);
        });

        /// <summary>
        /// The actionsData strings are forwarded without parsing, together with selectedUser. The
        /// result array comes straight from _base.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ChangeO365LicenseResultObject[]> ChangeO365UsersLicensesAsync(string[] actionsData, TalleRex.EnterpriseServer.Base.Users.UserInfo selectedUser) => await Task.Run(delegate
        {
            return _base.ChangeO365UsersLicenses(actionsData, selectedUser);
        });

        /// <summary>
        /// This takes the same actionsData and selectedUser as ChangeO365UsersLicensesAsync, plus
        /// itemId, but _base returns an int instead of result objects.
        /// </summary>
        public async Task<int> RunChangeO365LicensesTaskAsync(int itemId, string[] actionsData, TalleRex.EnterpriseServer.Base.Users.UserInfo selectedUser) => await Task.Run(delegate
        {
            return _base.RunChangeO365LicensesTask(itemId, actionsData, selectedUser);
        });

        /// <summary>
        /// This takes the same kind of actionsData array but no selectedUser, and returns the
        /// ChangeO365LicenseResultObject array from _base unchanged.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ChangeO365LicenseResultObject[]> ChangeO365UsersServicePlansAsync(string[] actionsData) => await Task.Run(delegate
        {
            return _base.ChangeO365UsersServicePlans(actionsData);
        });

        /// <summary>
        /// The pair of ids is forwarded in one synchronous call on a pool thread, and the
        /// VerifiedIdCredentialInfo from _base is returned as produced.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.VerifiedIdCredentialInfo> CreateVerifiedIdIssuanceRequestAsync(int itemId, int accountId) => await Task.Run(delegate
        {
            return _base.CreateVerifiedIdIssuanceRequest(itemId, accountId);
        });
    }
}
