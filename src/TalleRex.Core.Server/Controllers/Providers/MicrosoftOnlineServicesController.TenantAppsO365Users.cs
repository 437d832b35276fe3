/*
 * Exposes Azure AD app-registration, Office 365 tenant, user, license and subscription operations
 * as HTTP POST actions, and each action hands its arguments unchanged to the Provider member.
 * Results come back as the provider returns them. The only reshaping is that sequences become
 * arrays, or arrays become lists on the way in, with null passed through as null. Async actions
 * await the provider's task, so any exception it raises surfaces from the action. Provider is the
 * only state the actions use, and none of them requires an earlier call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Controllers.Providers;

public partial class MicrosoftOnlineServicesController : ApiControllerBase
{
    #region Azure AD

    /// <summary>
    /// Tenant, client id and secret reach the provider as given, and its TeamsPresenceAppInfo is
    /// returned directly, so null or empty arguments are judged only by the provider.
    /// </summary>
    [HttpPost]
    public TeamsPresenceAppInfo ValidateTeamsPresenceApp(string tenantId, string clientId, string clientSecret)
    {
        return Provider.ValidateTeamsPresenceApp(tenantId, clientId, clientSecret);
    }

    /// <summary>
    /// Same lookup as the validation action but without a secret; the returned info object is the
    /// provider's own.
    /// </summary>
    [HttpPost]
    public TeamsPresenceAppInfo GetTeamsPresenceApp(string tenantId, string clientId)
    {
        return Provider.GetTeamsPresenceApp(tenantId, clientId);
    }

    /// <summary>
    /// Only the tenant and client id are sent; any new secret appears only in the
    /// TeamsPresenceAppInfo the provider returns.
    /// </summary>
    [HttpPost]
    public TeamsPresenceAppInfo RotateTeamsPresenceAppSecret(string tenantId, string clientId)
    {
        return Provider.RotateTeamsPresenceAppSecret(tenantId, clientId);
    }

    /// <summary>
    /// keyIds goes through as received, including null or an empty array; with a void return,
    /// success shows only as the absence of an exception.
    /// </summary>
    [HttpPost]
    public void DeleteTeamsPresenceAppPasswords(string tenantId, string clientId, string[] keyIds)
    {
        Provider.DeleteTeamsPresenceAppPasswords(tenantId, clientId, keyIds);
    }

    /// <summary>
    /// Returns whatever string the provider produces for the tenant and secret.
    /// </summary>
    [HttpPost]
    public string AddOrUpdateMfaClientPassword(string tenantId, string secret)
    {
        return Provider.AddOrUpdateMfaClientPassword(tenantId, secret);
    }

    /// <summary>
    /// The credentials object and redirect URI array are forwarded together, and the returned
    /// credentials are the provider's result rather than the input object.
    /// </summary>
    [HttpPost]
    public TenantAppCredentials UpdateApplicationByTenantAppCredentials(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
    {
        return Provider.UpdateApplicationByTenantAppCredentials(tenantId, tenantAppCredentials, webRedirectUris);
    }

    [HttpPost]
    public bool IsExchangeOnlinePrincipalExists(string tenantId, string tenantAppId)
    {
        return Provider.IsExchangeOnlinePrincipalExists(tenantId, tenantAppId);
    }

    /// <summary>
    /// Adds permissions without a tenant-admin token; the action below calls the same provider
    /// method with an extra refresh token.
    /// </summary>
    [HttpPost]
    public void AddApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope)
    {
        Provider.AddApplicationApiPermissions(tenantId, tenantAppCredentials, permissionsScope);
    }

    [HttpPost]
    public void AddApplicationApiPermissionsOnBehalfOfTenantAdmin(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken)
    {
        // Routes to the same provider method as AddApplicationApiPermissions, adding
        // tenantAdminRefreshToken as a fourth argument so the provider can choose its on-behalf-of
        // path.
        Provider.AddApplicationApiPermissions(tenantId, tenantAppCredentials, permissionsScope, tenantAdminRefreshToken);
    }

    /// <summary>
    /// The bool comes straight from the provider; this action adds no meaning to true or false.
    /// </summary>
    [HttpPost]
    public bool RemoveApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        return Provider.RemoveApplicationApiPermissions(tenantId, tenantAppCredentials);
    }

    [HttpPost]
    public bool RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
    {
        // Same provider method as RemoveApplicationApiPermissions, with the admin refresh token
        // appended.
        return Provider.RemoveApplicationApiPermissions(tenantId, tenantAppCredentials, tenantAdminRefreshToken);
    }

    /// <summary>
    /// Returns the role-name array exactly as the provider gives it, null included.
    /// </summary>
    [HttpPost]
    public string[] GetTenantApplicationGrantedGraphRoles(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        return Provider.GetTenantApplicationGrantedGraphRoles(tenantId, tenantAppCredentials);
    }

    /// <summary>
    /// The returned credentials replace nothing here; callers must store the provider's result
    /// themselves if they need it.
    /// </summary>
    [HttpPost]
    public TenantAppCredentials RegenerateApplicationCredentials(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        return Provider.RegenerateApplicationCredentials(tenantId, tenantAppCredentials);
    }

    [HttpPost]
    public TenantAppPermissionsScope GetApiPermissionsScope(string tenantId, TenantAppCredentials tenantAppCredentials)
    {
        return Provider.GetApiPermissionsScope(tenantId, tenantAppCredentials);
    }

    [HttpPost]
    public TenantAppPermissionsScope GetApiPermissionsScopeOnBehalfOfTenantAdmin(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken)
    {
        // Uses the token-taking overload of GetApiPermissionsScope; the other arguments match the
        // plain variant.
        return Provider.GetApiPermissionsScope(tenantId, tenantAppCredentials, tenantAdminRefreshToken);
    }
    
    /// <summary>
    /// This and the following report actions take only a tenant id and return the provider's array
    /// unchanged.
    /// </summary>
    [HttpPost]
    public ApplicationExpiration[] GetApplicationsExpirations(string tenantId)
    {
        return Provider.GetApplicationsExpirations(tenantId);
    }

    [HttpPost]
    public ConsentedAppReportItem[] GetConsentedAppsReport(string tenantId)
    {
        return Provider.GetConsentedAppsReport(tenantId);
    }

    [HttpPost]
    public AppRegistrationHygieneItem[] GetAppRegistrationsHygiene(string tenantId)
    {
        return Provider.GetAppRegistrationsHygiene(tenantId);
    }

    [HttpPost]
    public AppConsentAuditItem[] GetConsentedAppsAudit(string tenantId)
    {
        return Provider.GetConsentedAppsAudit(tenantId);
    }

    [HttpPost]
    public ServicePrincipalConsentItem[] GetServicePrincipalsConsentState(string tenantId)
    {
        return Provider.GetServicePrincipalsConsentState(tenantId);
    }

    [HttpPost]
    public AppConsentSignalItem[] GetAppConsentSignals(string tenantId)
    {
        return Provider.GetAppConsentSignals(tenantId);
    }

    /// <summary>
    /// Void action; the provider decides what happens if consent already exists or the app id is
    /// unknown.
    /// </summary>
    [HttpPost]
    public void GrantAdminConsent(string tenantId, string appId)
    {
        Provider.GrantAdminConsent(tenantId, appId);
    }

    /// <summary>
    /// Returns the whole activity list in one call, while the next action returns one page at a
    /// time.
    /// </summary>
    [HttpPost]
    public AppSignInActivityItem[] GetServicePrincipalSignInActivities(string tenantId)
    {
        return Provider.GetServicePrincipalSignInActivities(tenantId);
    }

    [HttpPost]
    public AppSignInActivitiesPage GetServicePrincipalSignInActivitiesPage(string tenantId, int pageSize, string pageToken)
    {
        // pageSize and pageToken are forwarded without checks in this action, so a zero or
        // negative size, or a null token, is handled by the provider.
        return Provider.GetServicePrincipalSignInActivitiesPage(tenantId, pageSize, pageToken);
    }

    /// <summary>
    /// Deletion goes through the provider with only tenant and app id; no confirmation step is
    /// performed here.
    /// </summary>
    [HttpPost]
    public void DeleteTenantApplication(string tenantId, string appId)
    {
        Provider.DeleteTenantApplication(tenantId, appId);
    }
        
    #endregion
        
    #region O365

    [HttpPost]
    public ResultObject RemoveO365Domain(OrganizationO365Settings orgSettings, string domainName)
    {
        // The ResultObject is passed back unchanged, so the caller reads success or failure from
        // it rather than from an exception thrown here.
        return Provider.RemoveO365Domain(orgSettings, domainName);
    }

    [HttpPost]
    public ResultObject SetO365UserPassword(OrganizationO365Settings orgSettings, string userPrincipalName, string password, string azureObjectId)
    {
        // The password travels as a plain string argument to the provider alongside both the UPN
        // and the Azure object id.
        return Provider.SetO365UserPassword(orgSettings, userPrincipalName, password, azureObjectId);
    }

    [HttpPost]
    public ResultObject SetO365UserEnabling(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, bool isEnable)
    {
        // isEnable picks the direction, true or false, and is forwarded without interpretation.
        return Provider.SetO365UserEnabling(orgSettings, userPrincipalName, azureObjectId, isEnable);
    }

    [HttpPost]
    public ResultObject SetO365PasswordPolicy(string domainName, OrganizationO365Settings o365Settings, OrganizationPasswordSettings pswSettings)
    {
        // Argument order here puts the domain name before the settings objects, matching the
        // provider method's signature.
        return Provider.SetO365PasswordPolicy(domainName, o365Settings, pswSettings);
    }

    [HttpPost]
    public ResultObject SetO365UserPasswordNeverExpire(string userPrincipalName, OrganizationO365Settings o365Settings, bool value)
    {
        // UPN-only variant; the action further down also passes azureObjectId.
        return Provider.SetO365UserPasswordNeverExpire(userPrincipalName, o365Settings, value);
    }

    [HttpPost]
    public async Task RevokeSignInSessions(string userPrincipalName, OrganizationO365Settings o365Settings)
    {
        // Awaiting the provider task means a failed revocation surfaces as an exception from this
        // action.
        await Provider.RevokeSignInSessions(userPrincipalName, o365Settings);
    }

    [HttpPost]
    public async Task<List<SignInLogModel>> GetSignInLogs(string userPrincipalName, OrganizationO365Settings o365Settings, DateTime? startDateTime, DateTime? endDateTime)
    {
        // Null start or end dates pass through as null; the provider decides what an open range
        // means.
        return await Provider.GetSignInLogs(userPrincipalName, o365Settings, startDateTime, endDateTime);
    }

    [HttpPost]
    public async Task<bool> IsUserOnPremiseSyncEnabled(OrganizationO365Settings o365Settings, string userIdentity)
    {
        // userIdentity is forwarded as is, and the awaited bool is returned unchanged.
        return await Provider.IsUserOnPremiseSyncEnabled(o365Settings, userIdentity);
    }

    [HttpPost]
    public async Task DisableUsersDevices(string userPrincipalName, OrganizationO365Settings o365Settings)
    {
        await Provider.DisableUsersDevices(userPrincipalName, o365Settings);
    }

    [HttpPost]
    public ResultObject SetO365UserPasswordNeverExpireUsingObjectId(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, bool value)
    {
        // Same setting as SetO365UserPasswordNeverExpire but also hands the provider the Azure
        // object id.
        return Provider.SetO365UserPasswordNeverExpireUsingObjectId(userPrincipalName, azureObjectId, o365Settings, value);
    }

    [HttpPost]
    public ResultObject SetO365UserPrincipalName(OrganizationUser user, string newUserPrincipalName, OrganizationO365Settings o365Settings)
    {
        // The whole OrganizationUser is sent with the new UPN, so the provider receives the
        // current identity and the target name together.
        return Provider.SetO365UserPrincipalName(user, newUserPrincipalName, o365Settings);
    }

    [HttpPost]
    public SynchronizeO365UsersResult SynchronizeO365Users(OrganizationO365Settings orgSettings, OrganizationUser[] o365DbUsers, bool deleteUnmatchedUsers)
    {
        // deleteUnmatchedUsers is forwarded as given; any deletion of users missing from
        // o365DbUsers happens in the provider.
        return Provider.SynchronizeO365Users(orgSettings, o365DbUsers, deleteUnmatchedUsers);
    }

    [HttpPost]
    public IntResult VerifyServiceSettings()
    {
        // Takes no arguments; the provider checks its own configured settings and returns an
        // IntResult.
        return Provider.VerifyServiceSettings();
    }

    [HttpPost]
    public bool VerifyRefreshToken()
    {
        return Provider.VerifyRefreshToken();
    }

    /// <summary>
    /// Tenant-scoped form of VerifyRefreshToken above.
    /// </summary>
    [HttpPost]
    public bool VerifyTenantRefreshToken(string tenantId)
    {
        return Provider.VerifyTenantRefreshToken(tenantId);
    }

    [HttpPost]
    public O365DomainInfo[] GetO365AllTenantDomains(OrganizationO365Settings orgSettings)
    {
        var list = Provider.GetO365AllTenantDomains(orgSettings);
        // Null stays null; otherwise ToArray builds a new array, so three domains from the
        // provider become an array of length three.
        return list == null ? null : list.ToArray();
    }

    #endregion

    #region O365 MOS

    [HttpPost]
    public async Task<O365ContractsResult> GetResellerContracts()
    {
        // No arguments; returns the awaited contracts result unchanged.
        return await Provider.GetResellerContracts();
    }

    [HttpPost]
    public async Task<MosSubscription[]> GetMosSubscriptions(OrganizationO365Settings orgSettings, O365Offer offer)
    {
        var list = await Provider.GetMosSubscriptions(orgSettings, offer);
        // The same null-preserving conversion is applied after the awaited list returns.
        return list == null ? null : list.ToArray();
    }

    [HttpPost]
    public async Task<MosSubscription[]> GetMosSubscriptionsSimplify(OrganizationO365Settings orgSettings, bool activeSubscriptionsOnly)
    {
        // activeSubscriptionsOnly is passed through, so any filtering happens in the provider.
        var list = await Provider.GetMosSubscriptionsSimplify(orgSettings, activeSubscriptionsOnly);
        return list == null ? null : list.ToArray();
    }

    [HttpPost]
    public async Task<MosSubscriptionExtra[]> GetMosSubscriptionsExtra(OrganizationO365Settings settings)
    {
        var list = await Provider.GetMosSubscriptionsExtra(settings);
        return list == null ? null : list.ToArray();
    }

    /// <summary>
    /// quantity is forwarded unchecked, so zero or negative values reach the provider; the method
    /// name is used as it stands.
    /// </summary>
    [HttpPost]
    public async Task CreatMosOrder(OrganizationO365Settings orgSettings, O365Offer offer, int quantity)
    {
        await Provider.CreatMosOrder(orgSettings, offer, quantity);
    }

    /// <summary>
    /// Cancels by tenant id alone; the provider decides which orders count as pending.
    /// </summary>
    [HttpPost]
    public async Task CancelPendingOrders(string tenantId)
    {
        await Provider.CancelPendingOrders(tenantId);
    }

    [HttpPost]
    public async Task CancelOrder(string tenantId, string orderId)
    {
        await Provider.CancelOrder(tenantId, orderId);
    }

    /// <summary>
    /// tenantId is a Guid here and in UnsuspendSubscription, unlike the string tenant ids used
    /// elsewhere.
    /// </summary>
    [HttpPost]
    public async Task SuspendSubscription(Guid tenantId, string subscriptionId)
    {
        await Provider.SuspendSubscription(tenantId, subscriptionId);
    }

    [HttpPost]
    public async Task UnsuspendSubscription(Guid tenantId, string subscriptionId)
    {
        await Provider.UnsuspendSubscription(tenantId, subscriptionId);
    }

    #endregion

    #region O365 Users

    [HttpPost]
    public Guid AssignLicenseToUser(OrganizationUser user, OrganizationO365Settings orgSettings, O365Offer offer)
    {
        // Returns the Guid the provider produces for the assignment.
        return Provider.AssignLicenseToUser(user, orgSettings, offer);
    }

    [HttpPost]
    public BulkAssignResult AssignLicenseToUsers(OrganizationUser[] users, OrganizationO365Settings settings, O365Offer offer)
    {
        // users?.ToList() keeps null as null and otherwise hands the provider a new list with the
        // same elements.
        return Provider.AssignLicenseToUsers(users?.ToList(), settings, offer);
    }

    [HttpPost]
    public OrganizationUser[] GetADUsersFromAADUsers(OrganizationO365Settings o365Settings, OrganizationUser[] users)
    {
        // Forwards the array itself without converting it to a list.
        return Provider.GetADUsersFromAADUsers(o365Settings, users);
    }

    [HttpPost]
    public async Task SyncUserAttributesFromOrgUser(OrganizationUser orgUser, OrganizationUser adUser, string userPrincipalName,
        string azureObjectId, string managerPrincipalName, string managerAzureObjectId, OrganizationO365Settings o365Settings, bool syncImmutableId)
    {
        // All eight values go to the provider in the order received; syncImmutableId decides
        // whether the provider also syncs the immutable id.
        await Provider.SyncUserAttributesFromOrgUser(orgUser, adUser, userPrincipalName,
            azureObjectId, managerPrincipalName, managerAzureObjectId, o365Settings, syncImmutableId);
    }

    [HttpPost]
    public void UpdateUserThumbnailPhoto(OrganizationO365Settings settings, string objectId, string userPrincipalName, byte[] photo)
    {
        // The photo bytes are forwarded as received, including null or empty arrays.
        Provider.UpdateUserThumbnailPhoto(settings, objectId, userPrincipalName, photo);
    }

    [HttpPost]
    public byte[] GetUserThumbnailPhoto(OrganizationO365Settings settings, string objectId, string userPrincipalName)
    {
        // Returns the provider's byte array directly.
        return Provider.GetUserThumbnailPhoto(settings, objectId, userPrincipalName);
    }

    [HttpPost]
    public void SyncUserMobilePhone(OrganizationO365Settings o365Settings, string userPrincipalName, string azureObjectId, string mobilePhone)
    {
        // The mobile phone string, null included, goes straight to the provider.
        Provider.SyncUserMobilePhone(o365Settings, userPrincipalName, azureObjectId, mobilePhone);
    }

    [HttpPost]
    public void SyncUserOffice(OrganizationO365Settings o365Settings, string userPrincipalName, string azureObjectId, string office)
    {
        Provider.SyncUserOffice(o365Settings, userPrincipalName, azureObjectId, office);
    }

    [HttpPost]
    public string SetAadUserLocationAttributes(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, OrganizationUser adUser)
    {
        // Returns the provider's string from applying the adUser location data.
        return Provider.SetAadUserLocationAttributes(userPrincipalName, azureObjectId, o365Settings, adUser);
    }

    [HttpPost]
    public async Task<Guid> ChangeUserLicense(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, O365Offer offerToAdd, O365Offer offerToRemove)
    {
        // Both offers are forwarded together; add and remove happen within the one provider call.
        return await Provider.ChangeUserLicense(userPrincipalName, azureObjectId, settings, offerToAdd, offerToRemove);
    }

    [HttpPost]
    public async Task<string> GetProductSkuId(OrganizationO365Settings o365Settings, O365Offer offer)
    {
        // The SKU id is returned as a string here, while other actions take Guid SKU ids.
        return await Provider.GetProductSkuId(o365Settings, offer);
    }

    [HttpPost]
    public void RemoveLicenseFromUserBySkuId(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
    {
        Provider.RemoveLicenseFromUserBySkuId(userPrincipalName, azureObjectId, o365Settings, skuId);
    }

    /// <summary>
    /// Guid-based counterpart of ChangeUserLicense, returning the provider's Guid.
    /// </summary>
    [HttpPost]
    public Guid ChangeUserLicenseBySkuId(string userPrincipalName, string azureObjectId, OrganizationO365Settings settings, Guid skuIdToAdd, Guid skuIdToRemove)
    {
        return Provider.ChangeUserLicenseBySkuId(userPrincipalName, azureObjectId, settings, skuIdToAdd, skuIdToRemove);
    }

    [HttpPost]
    public async Task<O365UserLicense[]> GetUserO365LicensesExtra(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings)
    {
        var list = await Provider.GetUserO365LicensesExtra(userPrincipalName, azureObjectId, orgSettings);
        // A null result stays null; otherwise the awaited list is copied into a new array.
        return list == null ? null : list.ToArray();
    }

    [HttpPost]
    public O365UserLicense[] GetUserO365LicensesSimple(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings)
    {
        var list = Provider.GetUserO365LicensesSimple(userPrincipalName, azureObjectId, orgSettings);
        return list == null ? null : list.ToArray();
    }

    /// <summary>
    /// skuId is a string in this action, unlike the Guid skuId parameters nearby.
    /// </summary>
    [HttpPost]
    public async Task<O365UserLicense> GetUserO365LicenseExtra(string userPrincipalName, string azureObjectId, string skuId, OrganizationO365Settings orgSettings)
    {
        return await Provider.GetUserO365LicenseExtra(userPrincipalName, azureObjectId, skuId, orgSettings);
    }

    [HttpPost]
    public async Task<O365UserLicense[]> GetUsersO365LicensesExtra(OrganizationUser[] users, OrganizationO365Settings orgSettings)
    {
        // Same null-preserving conversion for the multi-user lookup.
        var list = await Provider.GetUsersO365LicensesExtra(users, orgSettings);
        return list == null ? null : list.ToArray();
    }

    [HttpPost]
    public global::TalleRex.Providers.Base.DNS.DnsRecord[] GetO365DomainDnsRecords(string domain, OrganizationO365Settings settings)
    {
        // The global:: qualifier names DnsRecord with its full namespace; ?.ToArray() yields null
        // when the provider returns null.
        return Provider.GetO365DomainDnsRecords(domain, settings)?.ToArray();
    }
        
    [HttpPost]
    public O365LicenseServicePlan[] GetUserO365ServicePlans(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings, Guid skuId)
    {
        // Null result becomes null via ?.ToArray(); otherwise the plans are copied into an array.
        return Provider.GetUserO365ServicePlans(userPrincipalName, azureObjectId, orgSettings, skuId)?.ToArray();
    }

    [HttpPost]
    public async Task<O365LicenseServicePlan[]> GetUserO365ServicePlansByPartnerAPI(string userPrincipalName, string azureObjectId, OrganizationO365Settings o365Settings, Guid skuId)
    {
        // Partner-API variant; its null handling matches the plan lookup above.
        var list = await Provider.GetUserO365ServicePlansByPartnerAPI(userPrincipalName, azureObjectId, o365Settings, skuId);
        return list == null ? null : list.ToArray();
    }

    [HttpPost]
    public async Task UpdateUserLicensesServicePlans(string userPrincipalName, string azureObjectId, OrganizationO365Settings orgSettings, O365UserLicense[] licenses)
    {
        // licenses?.ToList() keeps null as null before the awaited provider update.
        await Provider.UpdateUserLicensesServicePlans(userPrincipalName, azureObjectId, orgSettings, licenses?.ToList());
    }

    #endregion

    #region O365 Subscriptions

    [HttpPost]
    public async Task<Guid?> UpdateOfferSubscriptionsQuantity(OrganizationO365Settings orgSettings, O365Offer offer, int quantity, SubscriptionStateAction subscriptionAction)
    {
        // The nullable Guid from the provider is returned as is, so null reaches the caller
        // unchanged.
        return await Provider.UpdateOfferSubscriptionsQuantity(orgSettings, offer, quantity, subscriptionAction);
    }

    [HttpPost]
    public async Task UpdateSubscriptionQuantity(OrganizationO365Settings orgSettings, string subscriptionId, int quantity, SubscriptionStateAction subscriptionAction, int maxAllowedValue)
    {
        // quantity and maxAllowedValue are forwarded without comparing them here; any limit check
        // is left to the provider.
        await Provider.UpdateSubscriptionQuantity(orgSettings, subscriptionId, quantity, subscriptionAction, maxAllowedValue);
    }
        
    [HttpPost]
    public async Task<O365Offer> GetO365OfferDetail(string offerId)
    {
        // Returns the provider's offer for the id, or null if that is what the provider gives.
        return await Provider.GetO365OfferDetail(offerId);
    }

    [HttpPost]
    public async Task<O365Offer[]> GetO365OffersDetail()
    {
        // No arguments; the awaited array is returned without conversion.
        return await Provider.GetO365OffersDetail();
    }

    #endregion
}
