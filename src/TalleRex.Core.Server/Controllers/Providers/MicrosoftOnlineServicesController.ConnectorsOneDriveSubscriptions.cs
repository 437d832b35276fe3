/*
 * Exposes Exchange Online, SharePoint/OneDrive, Azure plan billing, Partner Center and backup
 * operations as HTTP POST actions, each of which forwards its bound arguments unchanged to
 * `Provider` and hands back whatever the provider returns. The Exchange actions cast `Provider` to
 * `IExchangeOnlineServer` and pass `ExchangeOnlineCredentials`. Most of the others call `Provider`
 * directly with `OrganizationO365Settings`, a tenant id or customer and subscription ids. Some
 * list results go through `?.ToArray()`, and async actions await the provider task before
 * responding. The only shared state is `Provider`; no action needs another to have been called
 * first.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Controllers.Providers;

public partial class MicrosoftOnlineServicesController : ApiControllerBase
{
	/// <summary>
	/// The explicit cast requires `Provider` to implement `IExchangeOnlineServer`. If it does not,
	/// an `InvalidCastException` is thrown when the action runs, before any provider code executes.
	/// Every Exchange action in this class repeats the same cast.
	/// </summary>
	[HttpPost]
	public ExchangeOnlineTransportConfig GetTransportConfig(ExchangeOnlineCredentials credentials)
	{
		return ((IExchangeOnlineServer)Provider).GetTransportConfig(credentials);
	}

	/// <summary>
	/// A void action gives the caller an empty success response once the provider call returns. Any
	/// exception thrown by the provider propagates instead, so success means only that no exception
	/// occurred.
	/// </summary>
	[HttpPost]
	public void SetAlternateJournalingAddress(ExchangeOnlineCredentials credentials, ExchangeOnlineAccount account)
	{
		((IExchangeOnlineServer)Provider).SetAlternateJournalingAddress(credentials, account);
	}

	[HttpPost]
	public ExchangeOnlineJournalingRule[] GetJournalingRules(ExchangeOnlineCredentials credentials)
	{
		// `?.ToArray()` keeps a null result as null rather than throwing. Otherwise it enumerates
		// the sequence into a new array here, so any deferred work in the provider's sequence runs
		// inside this action and not during serialization.
		return ((IExchangeOnlineServer)Provider).GetJournalingRules(credentials)?.ToArray();
	}

	[HttpPost]
	public ExchangeOnlineJournalingRule GetJournalingRule(ExchangeOnlineCredentials credentials, string identity)
	{
		// The identity string is forwarded as given, with no trimming or null check. How it
		// selects a rule is up to the provider.
		return ((IExchangeOnlineServer)Provider).GetJournalingRule(credentials, identity);
	}

	[HttpPost]
	public void CreateJournalingRule(ExchangeOnlineCredentials credentials, ExchangeOnlineJournalingRule rule)
	{
		((IExchangeOnlineServer)Provider).CreateJournalingRule(credentials, rule);
	}

	/// <summary>
	/// The identity of the rule to change travels separately from the rule object, and both reach
	/// the provider unchanged.
	/// </summary>
	[HttpPost]
	public void UpdateJournalingRule(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineJournalingRule rule)
	{
		((IExchangeOnlineServer)Provider).UpdateJournalingRule(credentials, identity, rule);
	}

	[HttpPost]
	public void RemoveJournalingRule(ExchangeOnlineCredentials credentials, string identity)
	{
		((IExchangeOnlineServer)Provider).RemoveJournalingRule(credentials, identity);
	}

	[HttpPost]
	public ExchangeOnlineMailboxStatistics GetMailboxStatistics(ExchangeOnlineCredentials credentials, string identity)
	{
		return ((IExchangeOnlineServer)Provider).GetMailboxStatistics(credentials, identity);
	}

	[HttpPost]
	public ExchangeOnlineInboundConnector[] GetInboundConnectorList(ExchangeOnlineCredentials credentials)
	{
		// Unlike the outbound list below, this result has no `?.ToArray()` step, so the provider's
		// value is returned without any conversion.
		return ((IExchangeOnlineServer)Provider).GetInboundConnectorList(credentials);
	}

	[HttpPost]
	public ExchangeOnlineInboundConnector GetInboundConnector(ExchangeOnlineCredentials credentials, string identity)
	{
		return ((IExchangeOnlineServer)Provider).GetInboundConnector(credentials, identity);
	}

	[HttpPost]
	public void SetInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector)
	{
		((IExchangeOnlineServer)Provider).SetInboundConnector(credentials, connector);
	}

	[HttpPost]
	public void UpdateEnhancedFiltersInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector)
	{
		((IExchangeOnlineServer)Provider).UpdateEnhancedFiltersInboundConnector(credentials, connector);
	}

	/// <summary>
	/// A single boolean picks the state. The same action serves both enabling (true) and disabling
	/// (false) the connector named by identity.
	/// </summary>
	[HttpPost]
	public void SetEnabledInboundConnector(ExchangeOnlineCredentials credentials, string identity, bool enabled)
	{
		((IExchangeOnlineServer)Provider).SetEnabledInboundConnector(credentials, identity, enabled);
	}

	[HttpPost]
	public void RemoveInboundConnector(ExchangeOnlineCredentials credentials, string identity)
	{
		((IExchangeOnlineServer)Provider).RemoveInboundConnector(credentials, identity);
	}

	[HttpPost]
	public ExchangeOnlineOutboundConnector[] GetOutboundConnectorList(ExchangeOnlineCredentials credentials)
	{
		// The same null-preserving `?.ToArray()` as in `GetJournalingRules`: a null provider
		// result is returned as null, and anything else is materialized into an array.
		return ((IExchangeOnlineServer)Provider).GetOutboundConnectorList(credentials)?.ToArray();
	}

	[HttpPost]
	public ExchangeOnlineOutboundConnector GetOutboundConnector(ExchangeOnlineCredentials credentials, string identity)
	{
		return ((IExchangeOnlineServer)Provider).GetOutboundConnector(credentials, identity);
	}

	[HttpPost]
	public void SetOutboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineOutboundConnector connector)
	{
		((IExchangeOnlineServer)Provider).SetOutboundConnector(credentials, connector);
	}

	[HttpPost]
	public void RemoveOutboundConnector(ExchangeOnlineCredentials credentials, string identity)
	{
		((IExchangeOnlineServer)Provider).RemoveOutboundConnector(credentials, identity);
	}

	[HttpPost]
	public ExchangeOnlineMobileDevice[] GetMobileDevices(ExchangeOnlineCredentials credentials, string accountName)
	{
		// The device list is scoped by `accountName`, while the single-device actions below
		// address a device by `id`.
		return ((IExchangeOnlineServer)Provider).GetMobileDevices(credentials, accountName);
	}

	[HttpPost]
	public ExchangeOnlineMobileDevice GetMobileDevice(ExchangeOnlineCredentials credentials, string id)
	{
		return ((IExchangeOnlineServer)Provider).GetMobileDevice(credentials, id);
	}

	/// <summary>
	/// The device id is passed straight through. The controller does no lookup or existence check
	/// before asking the provider to act on the device.
	/// </summary>
	[HttpPost]
	public void WipeDataFromDevice(ExchangeOnlineCredentials credentials, string id)
	{
		((IExchangeOnlineServer)Provider).WipeDataFromDevice(credentials, id);
	}

	[HttpPost]
	public void CancelRemoteWipeRequest(ExchangeOnlineCredentials credentials, string id)
	{
		((IExchangeOnlineServer)Provider).CancelRemoteWipeRequest(credentials, id);
	}

	[HttpPost]
	public void RemoveDevice(ExchangeOnlineCredentials credentials, string id)
	{
		((IExchangeOnlineServer)Provider).RemoveDevice(credentials, id);
	}

	/// <summary>
	/// The first variant takes the mailbox details as three separate values.
	/// `GetMailboxStorageUsageDetailedV2` below takes them bundled in one
	/// `ExchangeOnlineMailboxTableItem`, and both return the same result type.
	/// </summary>
	[HttpPost]
	public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailed(ExchangeOnlineCredentials credentials,
		string mailboxName, string archiveDatabase, bool litigationHoldEnabled)
	{
		return ((IExchangeOnlineServer)Provider).GetMailboxStorageUsageDetailed(credentials, mailboxName, archiveDatabase, litigationHoldEnabled);
	}

	[HttpPost]
	public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailedV2(ExchangeOnlineCredentials credentials, ExchangeOnlineMailboxTableItem exchangeOnlineMailbox)
	{
		return ((IExchangeOnlineServer)Provider).GetMailboxStorageUsageDetailedV2(credentials, exchangeOnlineMailbox);
	}

	/// <summary>
	/// This call and `GetMailboxTypeIfExists` still cast to `IExchangeOnlineServer`, but they pass
	/// only a tenant id and no `ExchangeOnlineCredentials`.
	/// </summary>
	[HttpPost]
	public MailboxUsageDetail[] GetMailboxesUsageDetails(string tenantId)
	{
		return ((IExchangeOnlineServer)Provider).GetMailboxesUsageDetails(tenantId);
	}

	[HttpPost]
	public string GetMailboxTypeIfExists(string tenantId, string userPrincipalName)
	{
		return ((IExchangeOnlineServer)Provider).GetMailboxTypeIfExists(tenantId, userPrincipalName);
	}

	/// <summary>
	/// From here on, most actions call `Provider` without the cast, so they do not depend on the
	/// `IExchangeOnlineServer` interface.
	/// </summary>
	[HttpPost]
	public ServiceHealth[] GetHealthOverviews(OrganizationO365Settings o365Settings)
	{
		return Provider.GetHealthOverviews(o365Settings);
	}

	/// <summary>
	/// Awaiting the provider task keeps the request open until the removal finishes, and any fault
	/// in the task surfaces as this action's exception.
	/// </summary>
	[HttpPost]
	public async Task RemoveOneDriveSharedLinks(OrganizationO365Settings o365Settings, string userPrincipalName)
	{
		await Provider.RemoveOneDriveSharedLinksAsync(o365Settings, userPrincipalName);
	}

	[HttpPost]
	public O365OneDriveInfo[] GetO365OneDrivesInfo(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
	{
		// The null-preserving `?.ToArray()` is applied to the OneDrive info for the given
		// principal names, whose count and order are passed unchanged.
		return Provider.GetO365OneDrivesInfo(o365Settings, usersPrincipalNames)?.ToArray();
	}

	[HttpPost]
	public void SetOneDriveNewOwner(OrganizationO365Settings o365Settings, string userPrincipalName, string newOwnerPrincipalName)
	{
		Provider.SetOneDriveNewOwner(o365Settings, userPrincipalName, newOwnerPrincipalName);
	}

	[HttpPost]
	public SiteUser[] GetSiteCollectionAdmins(OrganizationO365Settings settings, string userPrincipalName)
	{
		return Provider.GetSiteCollectionAdmins(settings, userPrincipalName);
	}

	[HttpPost]
	public void RemoveOneDriveOwner(OrganizationO365Settings o365Settings, string userPrincipalName, string ownerPrincipalName)
	{
		Provider.RemoveOneDriveOwner(o365Settings, userPrincipalName, ownerPrincipalName);
	}

	[HttpPost]
	public int GetSharePointOneDriveRetentionDays(OrganizationO365Settings o365Settings)
	{
		// The retention period comes back as a plain int from the provider, with no unit
		// conversion here.
		return Provider.GetSharePointOneDriveRetentionDays(o365Settings);
	}

	[HttpPost]
	public void SetSharePointOneDriveRetentionDays(
		OrganizationO365Settings o365Settings,
		int retentionDays)
	{
		// `retentionDays` is forwarded without any range check, so zero or negative values reach
		// the provider as sent.
		Provider.SetSharePointOneDriveRetentionDays(o365Settings, retentionDays);
	}

	[HttpPost]
	public SiteList[] GetSiteContexts(OrganizationO365Settings o365Settings, string siteUrl)
	{
		// Site contexts are also materialized with `?.ToArray()`; a null provider result stays
		// null.
		return Provider.GetSiteContexts(o365Settings, siteUrl)?.ToArray();
	}

	[HttpPost]
	public string GetSharePointListNameById(OrganizationO365Settings o365Settings, string siteUrl, Guid id)
	{
		return Provider.GetSharePointListNameById(o365Settings, siteUrl, id);
	}

	[HttpPost]
	public ListUserMappedDrive GetSharePointListUserMappedDrive(OrganizationO365Settings o365Settings, string upn, string siteUrl, Guid id)
	{
		return Provider.GetSharePointListUserMappedDrive(o365Settings, upn, siteUrl, id);
	}

	[HttpPost]
	public ExternalLogResult<List<LibraryUserPermission>> GetListUserPermissions(OrganizationO365Settings o365Settings, string siteUrl,
		ExchangeAccount[] accounts, string listName)
	{
		// The result is an `ExternalLogResult` wrapping a `List`. Unlike the array-returning
		// actions, it is returned as is, with no conversion.
		return Provider.GetListUserPermissions(o365Settings, siteUrl, accounts, listName);
	}

	[HttpPost]
	public ExternalLogResult<List<LibraryUserPermission>> GetListUserPermissionsById(OrganizationO365Settings o365Settings, string siteUrl,
		ExchangeAccount[] accounts, Guid listId)
	{
		// This variant identifies the list by `Guid` instead of by name; the accounts array and
		// site URL are forwarded the same way.
		return Provider.GetListUserPermissionsById(o365Settings, siteUrl, accounts, listId);
	}

	[HttpPost]
	public ExternalLogResult<LibraryUserPermission> GetListOneUserPermissions(OrganizationO365Settings o365Settings, string siteUrl,
		ExchangeAccount account, Guid listId)
	{
		// The single-account form of the permission lookup, returning one `LibraryUserPermission`
		// wrapped in `ExternalLogResult`.
		return Provider.GetListOneUserPermissions(o365Settings, siteUrl, account, listId);
	}

	[HttpPost]
	public void AddListUserPermissionLevel(OrganizationO365Settings o365Settings, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
	{
		// Add and remove share the same parameter shape. The `RoleDefinition` object is handed to
		// the provider exactly as bound from the request.
		Provider.AddListUserPermissionLevel(o365Settings, siteUrl, userPrincipalName, listId, roleDefinition);
	}

	[HttpPost]
	public void RemoveListUserPermissionLevel(OrganizationO365Settings o365Settings, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
	{
		Provider.RemoveListUserPermissionLevel(o365Settings, siteUrl, userPrincipalName, listId, roleDefinition);
	}

	[HttpPost]
	public string AddOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, string shortcutName, string siteUrl, Guid listId)
	{
		// The string returned by the provider is passed back untouched; the controller neither
		// parses nor checks it.
		return Provider.AddOneDriveSharepointShortcut(o365Settings, userPrincipalName, shortcutName, siteUrl, listId);
	}

	[HttpPost]
	public void DeleteOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, string driveItemId)
	{
		Provider.DeleteOneDriveSharepointShortcut(o365Settings, userPrincipalName, driveItemId);
	}

	[HttpPost]
	public void RenameOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, string driveItemId, string shortcutName)
	{
		Provider.RenameOneDriveSharepointShortcut(o365Settings, userPrincipalName, driveItemId, shortcutName);
	}

	[HttpPost]
	public MsolUserPasswordExpiryInfo GetUserPasswordExpiryInfo(OrganizationO365Settings o365Settings, string userPrincipalName)
	{
		return Provider.GetUserPasswordExpiryInfo(o365Settings, userPrincipalName);
	}

	[HttpPost]
	public O365OneDriveInfo[] GetO365OneDrivesInfoWithItemsNumber(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
	{
		// Same shape as `GetO365OneDrivesInfo`, including the null-preserving `?.ToArray()`, but
		// it calls the provider's item-count variant.
		return Provider.GetO365OneDrivesInfoWithItemsNumber(o365Settings, usersPrincipalNames)?.ToArray();
	}

	[HttpPost]
	public bool OrgAdminImpersonationAssignmentIfNotYet(OrganizationO365Settings o365Settings)
	{
		// The boolean result is relayed exactly as the provider reports it.
		return Provider.OrgAdminImpersonationAssignmentIfNotYet(o365Settings);
	}

	[HttpPost]
	public bool CheckO365UserAvailability(
		OrganizationO365Settings o365Settings,
		string userPrincipalName)
	{
		return Provider.CheckO365UserAvailability(o365Settings, userPrincipalName);
	}

	[HttpPost]
	public async Task<UtilizationRecordAzurePlan[]> GetAzurePlanUtilizationRecordsV2(
		string currency,
		AzurePlanInvoicePeriod period)
	{
		// Storing the awaited value and returning it is equivalent to returning the awaited call
		// directly. Exceptions from the provider task propagate to the caller.
		var result = await Provider.GetAzurePlanUtilizationRecordsV2(currency, period);

		return result;
	}

	[HttpPost]
	public async Task<PartnerInvoice[]> GetPartnerInvoices(
		int daysBefore)
	{
		// `daysBefore` is forwarded as an int without validation, so zero or negative values reach
		// the provider unchanged.
		var result = await Provider.GetPartnerInvoicesAsync(daysBefore);

		return result;
	}

	[HttpPost]
	public string[] GetAzurePlanSubscriptions(
		string customerId,
		string subscriptionId)
	{
		// Unlike the surrounding async Azure plan actions, this lookup and
		// `GetAzurePlanSubscriptionsFullInfo` run synchronously.
		return Provider.GetAzurePlanSubscriptions(customerId, subscriptionId);
	}

	[HttpPost]
	public PartnerSubscription[] GetAzurePlanSubscriptionsFullInfo(
		string customerId,
		string azurePlanSubscriptionId)
	{
		return Provider.GetAzurePlanSubscriptionsFullInfo(customerId, azurePlanSubscriptionId);
	}

	[HttpPost]
	public async Task<PartnerSubscription> CancelAzurePlanEntitlement(string customerId, string azurePlanSubscriptionId, string entitlementId)
	{
		// Cancel and reactivate take the same three ids, and each returns the
		// `PartnerSubscription` the provider produces after the change.
		var result = await Provider.CancelAzurePlanEntitlement(customerId, azurePlanSubscriptionId, entitlementId);

		return result;
	}

	[HttpPost]
	public async Task<PartnerSubscription> ReactivateAzurePlanEntitlement(
		string customerId,
		string azurePlanSubscriptionId,
		string entitlementId)
	{
		var result = await Provider.ReactivateAzurePlanEntitlement(customerId, azurePlanSubscriptionId, entitlementId);

		return result;
	}

	[HttpPost]
	public async Task<PartnerSubscription> GetCustomerSubscription(
		string customerId,
		string subscriptionId)
	{
		var result = await Provider.GetCustomerSubscription(customerId, subscriptionId);

		return result;
	}

	[HttpPost]
	public void UpdateSubscriptionFriendlyName(string customerId, string subscriptionId, string newFriendlyName)
	{
		// This is a synchronous void call, so the response carries no confirmation beyond the
		// absence of an exception.
		Provider.UpdateSubscriptionFriendlyName(customerId, subscriptionId, newFriendlyName);
	}

	[HttpPost]
	public async Task<PartnerBillingProfile> GetPartnerBillingProfile()
	{
		// This action takes no parameters; the partner billing profile depends only on what the
		// provider itself is configured with.
		var result = await Provider.GetPartnerBillingProfile();

		return result;
	}

	[HttpPost]
	public void UpdateSubscriptionSecurityPolicy(OrganizationO365Settings orgSettings, SecurityPolicy securityPolicy)
	{
		// The policy object is passed through exactly as bound, and `GetSecurityPolicy` below
		// reads a policy back by subscription id.
		Provider.UpdateSubscriptionSecurityPolicy(orgSettings, securityPolicy);
	}

	[HttpPost]
	public bool IsAssignApiAppWithRoleToSubscription(OrganizationO365Settings orgSettings, string role)
	{
		return Provider.IsAssignApiAppWithRoleToSubscription(orgSettings, role);
	}

	[HttpPost]
	public SecurityPolicy GetSecurityPolicy(OrganizationO365Settings orgSettings, string subscriptionId)
	{
		return Provider.GetSecurityPolicy(orgSettings, subscriptionId);
	}

	/// <summary>
	/// Credentials come last in this signature, unlike the other Exchange actions, and they are
	/// forwarded in that same order.
	/// </summary>
	[HttpPost]
	public void SetMailboxSignature(string identity, string signatureHtml, string signatureText, ExchangeOnlineCredentials credentials)
	{
		((IExchangeOnlineServer)Provider).SetMailboxSignature(identity, signatureHtml, signatureText, credentials);
	}

	[HttpPost]
	public async Task<BoolResult> CustomerExist(Guid tenantId)
	{
		// Existence is reported through a `BoolResult` wrapper rather than a bare bool.
		var result = await Provider.CustomerExist(tenantId);

		return result;
	}

	[HttpPost]
	public async Task<BoolResult> IsAllowedDelegateAccessForCustomer(Guid tenantId)
	{
		var result = await Provider.IsAllowedDelegateAccessForCustomer(tenantId);

		return result;
	}

	[HttpPost]
	public async Task<O365Profile> GetProfileByTenantId(Guid tenantId)
	{
		var result = await Provider.GetProfileByTenantId(tenantId);

		return result;
	}

	[HttpPost]
	public async Task SetCustomerBudget(Guid tenantId, decimal budget)
	{
		// The budget is passed as a decimal with no sign or range check. `GetCustomerBudget` reads
		// the value back for the same tenant id.
		await Provider.SetCustomerBudget(tenantId, budget);
	}

	[HttpPost]
	public async Task<decimal> GetCustomerBudget(Guid tenantId)
	{
		var result = await Provider.GetCustomerBudget(tenantId);

		return result;
	}

	[HttpPost]
	public async Task<string> GetAzurePlanCatalogItemId()
	{
		var result = await Provider.GetAzurePlanCatalogItemId();

		return result;
	}

	[HttpPost]
	public async Task<AzureBackupPackage> GetAzureBackupPackage(OrganizationO365Settings o365Settings)
	{
		// This package lookup and the Microsoft 365 package lookup below take the same settings
		// and return the same `AzureBackupPackage` type.
		var result = await Provider.GetAzureBackupPackage(o365Settings);

		return result;
	}

	[HttpPost]
	public async Task<AzureBackupPackage> GetMicrosoft365BackupPackage(OrganizationO365Settings o365Settings)
	{
		var result = await Provider.GetMicrosoft365BackupPackage(o365Settings);

		return result;
	}

	[HttpPost]
	public async Task<M365BackupServiceAppStatus> GetM365BackupServiceAppStatus(OrganizationO365Settings o365Settings)
	{
		var result = await Provider.GetM365BackupServiceAppStatus(o365Settings);

		return result;
	}

	[HttpPost]
	public async Task<M365BackupOnboardingResult> EnableM365BackupBilling(OrganizationO365Settings o365Settings)
	{
		// Like every async action here, this awaits the provider before responding, so the
		// onboarding result or its exception reaches the caller directly.
		var result = await Provider.EnableM365BackupBilling(o365Settings);

		return result;
	}
}
