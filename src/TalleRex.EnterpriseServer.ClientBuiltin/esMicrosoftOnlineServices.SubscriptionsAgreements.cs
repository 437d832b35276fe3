/*
 * Exposes the Microsoft online services operations of esMicrosoftOnlineServices, covering Azure
 * subscriptions, Azure AD policy, cloud agreements, offers, software subscriptions, Partner
 * Center, diagnostics and tenant Azure resources, as awaitable methods. Each method forwards its
 * arguments to the _base member of the same name without the Async suffix and returns that
 * member's result. Synchronous members are run inside Task.Run, and members that are already
 * awaitable are awaited directly. The methods keep no state of their own, so any ordering between
 * calls is up to the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	public partial class esMicrosoftOnlineServices
	{
		/// <summary>
		/// Task.Run queues the blocking _base call on the thread pool, so the caller's thread is
		/// freed while a pool thread stays busy for the whole call. Any exception thrown by _base
		/// is stored in the task and rethrown at the await.
		/// </summary>
		public async Task<PartnerSubscription[]> GetCustomerAzurePlanSubscriptionsByIdAsync(int itemId, string azurePlanSubscriptionId)
		{
			return await Task.Run(() =>
			{
				return _base.GetCustomerAzurePlanSubscriptionsById(itemId, azurePlanSubscriptionId);
			});
		}

		/// <summary>
		/// With no result, completion of the awaited task is the only signal that the update
		/// returned, and awaiting it is the only way a failure reaches the caller.
		/// </summary>
		public async Task UpdateAzureSubscriptionFriendlyNameAsync(int itemId, string newFriendlyName)
		{
			await Task.Run(() =>
			{
				_base.UpdateAzureSubscriptionFriendlyName(itemId, newFriendlyName);
			});
		}

		/// <summary>
		/// The int from _base is returned untouched, and this wrapper gives it no meaning of its
		/// own.
		/// </summary>
		public async Task<int> RunChangeAzureSubscriptionFriendlyNameTaskAsync(int itemId, string friendlyName)
		{
			return await Task.Run(() =>
			{
				return _base.RunChangeAzureSubscriptionFriendlyNameTask(itemId, friendlyName);
			});
		}

		public async Task<AzureSubscriptionModel[]> GetAzureSubsciptionsAsync(int orgItemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetAzureSubsciptions(orgItemId);
			});
		}

		public async Task<AadConditionalAccessPolicy[]> GetAllConditionalAccessPoliciesAsync(int itemId)
		{
			// ToArray copies the sequence from _base into a new array after the pool call
			// finishes. If _base returns null, Enumerable.ToArray throws ArgumentNullException at
			// the await instead of returning null.
			return (await Task.Run(() =>
			{
				return _base.GetAllConditionalAccessPolicies(itemId);
			})).ToArray();
		}

		public async Task<DeviceRegistrationServicePolicy> GetADDDeviceRegistrationServicePolicyAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetADDDeviceRegistrationServicePolicy(itemId);
			});
		}

		public async Task<string> GetO365UserAzureObjectIdAsync(int itemId, string userPrincipalName)
		{
			return await Task.Run(() =>
			{
				return _base.GetO365UserAzureObjectId(itemId, userPrincipalName);
			});
		}

		/// <summary>
		/// Both ids are strings, so swapping policyId and userObjectId would still compile. They
		/// must stay in this order to match the _base signature.
		/// </summary>
		public async Task ExcludeUserFromConditionalAccessPolicyAsync(int itemId, string policyId, string userObjectId)
		{
			await Task.Run(() =>
			{
				_base.ExcludeUserFromConditionalAccessPolicy(itemId, policyId, userObjectId);
			});
		}
		/// <summary>
		/// No range check happens here, so zero or negative quotas reach _base exactly as given.
		/// </summary>
		public async Task SetDeviceRegistrationQuotaAsync(int itemId, int quota)
		{
			await Task.Run(() =>
			{
				_base.SetDeviceRegistrationQuota(itemId, quota);
			});
		}

		public async Task<bool> IsServicePrincipalConsentedAsync(int itemId, string appId)
		{
			return await Task.Run(() =>
			{
				return _base.IsServicePrincipalConsented(itemId, appId);
			});
		}

		public async Task ProvisionWcdBulkEnrollmentConsentAsync(int itemId)
		{
			await Task.Run(() =>
			{
				_base.ProvisionWcdBulkEnrollmentConsent(itemId);
			});
		}

		/// <summary>
		/// The _base member is itself awaitable, so it is awaited directly with no Task.Run, and
		/// this method adds no thread-pool hop of its own.
		/// </summary>
		public async Task<byte[]> GenerateJoinAadProvisioningPackageAsync(int itemId)
		{
			return await _base.GenerateJoinAadProvisioningPackage(itemId);
		}

		/// <summary>
		/// The default of 180 applies only when the caller omits the argument. For example,
		/// GenerateBprtAsync(5, code, uri) forwards 180, while an explicit 30 forwards 30.
		/// </summary>
		public async Task GenerateBprtAsync(int orgItemId, string authCode, string redirectUri, int expirationDays = 180)
		{
			await _base.GenerateBprt(orgItemId, authCode, redirectUri, expirationDays);
		}

		public async Task<CloudAgreementAcceptance> GetCloudAgreementAcceptanceForOrganizationAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetCloudAgreementAcceptanceForOrganization(itemId);
			});
		}

		public async Task ResetCloudAgreementAcceptanceAsync(int itemId)
		{
			await Task.Run(() =>
			{
				_base.ResetCloudAgreementAcceptance(itemId);
			});
		}

		public async Task<bool> CheckCustomerAgreementsExistanseAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.CheckCustomerAgreementsExistanse(itemId);
			});
		}

		/// <summary>
		/// webPortalUrl and email are passed through without any format check, and the task gives
		/// no result beyond completion or an exception.
		/// </summary>
		public async Task SendMSCloudAgreementMessagesAsync(int itemId, string webPortalUrl, string email)
		{
			await Task.Run(() =>
			{
				_base.SendMSCloudAgreementMessages(itemId, webPortalUrl, email);
			});
		}

		public async Task<bool> IsExchangeOnlineServiceAvailableAsync(int itemId)
		{
			return await Task.Run(() => 
			{
				return _base.IsExchangeOnlineServiceAvailable(itemId);
			
			});
		}

		/// <summary>
		/// Unlike most wrappers here, this one is keyed by serviceId rather than an item id. The
		/// IntResult is returned as _base builds it.
		/// </summary>
		public async Task<IntResult> VerifyServiceSettingsAsync(int serviceId)
		{
			return await Task.Run(() =>
			{
				return _base.VerifyServiceSettings(serviceId);
			});
		}

		public async Task<O365ContractsResult> GetResellerFreeContractsAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetResellerFreeContracts(itemId);
			});
		}

		/// <summary>
		/// The argument is a packageId, and the wrapper only starts the _base call; whatever that
		/// call schedules is outside this task's completion.
		/// </summary>
		public async Task StartSetFullQuotaTaskAsync(int packageId)
		{
			await Task.Run(() =>
			{
				_base.StartSetFullQuotaTask(packageId);
			});
		}

		public async Task<Office365OfferReference[]> GetOfferReferencesAsync(string offerId)
		{
			// This applies the same ToArray copy as GetAllConditionalAccessPoliciesAsync, so a
			// null sequence from _base surfaces as ArgumentNullException.
			return (await Task.Run(() =>
			{
				return _base.GetOfferReferences(offerId);
			})).ToArray();
		}

		public async Task<ResultObject> AddOfferReferencesAsync(string offerId, string[] references)
		{
			// The string array is converted to a new List inside the lambda, so a null references
			// argument throws ArgumentNullException on the pool thread and surfaces at the await.
			// Changes _base makes to the list never reach the caller's array.
			return await Task.Run(() =>
			{
				return _base.AddOfferReferences(offerId, references.ToList());
			});
		}
		public async Task<Office365OfferReference[]> GetServiceLevelOfferUpgradesAsync(string offerId)
		{
			return (await Task.Run(() =>
			{
				return _base.GetServiceLevelOfferUpgrades(offerId);
			})).ToArray();
		}

		public async Task<ResultObject> AddServiceLevelOfferUpgradesAsync(string offerId, string[] references)
		{
			// Conversion and null handling here match AddOfferReferencesAsync.
			return await Task.Run(() =>
			{
				return _base.AddServiceLevelOfferUpgrades(offerId, references.ToList());
			});
		}

		/// <summary>
		/// Unset and Set each run as independent pool tasks. If a caller starts both without
		/// awaiting the first, they may run concurrently and finish in either order.
		/// </summary>
		public async Task UnsetFullQuotaSubscriptionsAsync(int itemId)
		{
			 await Task.Run(() =>
			{
				_base.UnsetFullQuotaSubscriptions(itemId);
			});
		}
		
		public async Task SetFullQuotaSubscriptionsAsync(int itemId)
		{
			await Task.Run(() =>
			{
				_base.SetFullQuotaSubscriptions(itemId);
			});
		}

		public async Task<ResultObject> ActivateSoftwareSubscriptionAsync(int itemId, string offerId)
		{
			return await Task.Run(() =>
			{
				return _base.ActivateSoftwareSubscription(itemId, offerId);
			});
		}

		/// <summary>
		/// The offerId and subscriptionId are forwarded together, and the Guid is a value type, so
		/// it is always present. Guid.Empty can still be passed, and it reaches _base unchanged.
		/// </summary>
		public async Task<ResultObject> CancelSoftwareSubscriptionAsync(int itemId, string offerId, Guid subscriptionId)
		{
			return await Task.Run(() =>
			{
				return _base.CancelSoftwareSubscription(itemId, offerId, subscriptionId);
			});
		}
		/// <summary>
		/// The arguments have the same shape as CancelSoftwareSubscriptionAsync, so the same
		/// offerId and subscriptionId pair can drive either call.
		/// </summary>
		public async Task<ResultObject> EnableAutoRenewSoftwareSubscriptionAsync(int itemId, string offerId, Guid subscriptionId)
		{
			return await Task.Run(() =>
			{
				return _base.EnableAutoRenewSoftwareSubscription(itemId, offerId, subscriptionId);
			});
		}

		/// <summary>
		/// With no parameters, the answer depends only on what _base already holds.
		/// </summary>
		public async Task<bool> IsMsolServiceConfiguredAsync()
		{
			return await Task.Run(() =>
			{
				return _base.IsMsolServiceConfigured();
			});
		}

		public async Task<bool> VerifyRefreshTokenAsync()
		{
			return await Task.Run(() =>
			{
				return _base.VerifyRefreshToken();
			});
		}

		/// <summary>
		/// This awaits _base directly, like GenerateJoinAadProvisioningPackageAsync, and returns
		/// its bool unchanged.
		/// </summary>
		public async Task<bool> CompletePartnerCenterAuthorizationAsync(int userId, string authorizationCode, string redirectUri)
		{
			return await _base.CompletePartnerCenterAuthorization(userId, authorizationCode, redirectUri);
		}

		public async Task<PartnerBillingProfile> GetPartnerBillingProfileAsync(int packageId)
		{
			return await Task.Run(() =>
			{
				return _base.GetPartnerBillingProfile(packageId);
			});
		}

		public async Task<byte[]> GetDemoPdfDocumentAsync()
		{
			return await Task.Run(() =>
			{
				return _base.GetDemoPdfDocument();
			});
		}

		/// <summary>
		/// The ServiceInfo type is written fully qualified because none of the using directives
		/// above import TalleRex.EnterpriseServer.Base.Servers.
		/// </summary>
		public async Task<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[]> GetAllMsolServicesAsync(int userId)
		{
			return await Task.Run(() =>
			{
				return _base.GetAllMsolServices(userId);
			});
		}

		public async Task<DiagnosticSettingsModel[]> GetDiagnosticSettingsAsync(int itemId, string workspaceId)
		{
			return await Task.Run(() =>
			{
				return _base.GetDiagnosticSettings(itemId, workspaceId);
			});
		}

		/// <summary>
		/// Create and update take the same data model type, and the int from _base is passed back
		/// as is.
		/// </summary>
		public async Task<int> CreateDiagnosticSettingAsync(TalleRex.EnterpriseServer.Base.Azure.CreateOrUpdateOfDiagnosticSettingsDataModel data)
		{
			return await Task.Run(() =>
			{
				return _base.CreateDiagnosticSetting(data);
			});
		}

		public async Task<int> UpdateDiagnosticSettingAsync(TalleRex.EnterpriseServer.Base.Azure.CreateOrUpdateOfDiagnosticSettingsDataModel data)
		{
			return await Task.Run(() =>
			{
				return _base.UpdateDiagnosticSetting(data);
			});
		}

		/// <summary>
		/// The body uses a different brace layout, but it behaves exactly like the other Task.Run
		/// wrappers.
		/// </summary>
		public async Task<bool> SecurityDefaultsEnabledAsync(int itemId)
		{
			return await Task.Run(() => {
				return _base.SecurityDefaultsEnabled(itemId);
			});
		}

		public async Task UpdateSecurityDefaultsEnabledAsync(int itemId, bool isEnabled)
		{
			await Task.Run(() =>
			{
				 _base.UpdateSecurityDefaultsEnabled(itemId, isEnabled);
			});
		}

		public async Task<OrganizationUser> GetInfoForTestPurposeAsync(int itemId, int accountId)
		{
			return await Task.Run(() =>
			{
				return _base.GetInfoForTestPurpose(itemId, accountId);
			});
		}

		/// <summary>
		/// This returns the array from _base directly, with no ToArray copy, so a null from _base
		/// reaches the caller as null.
		/// </summary>
		public async Task<AzureResource[]> GetTenantAzureStorageAccountResourcesAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantAzureStorageAccountResources(itemId);
			});
		}

		public async Task<AzureStorageAccountsItem[]> GetTenantStorageAccountsAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantStorageAccounts(itemId);
			});
		}

		/// <summary>
		/// resourceGroupName and accountName are adjacent strings, so their order must match _base.
		/// The same pair is used by the data protection and tier usage wrappers below.
		/// </summary>
		public async Task<AzureStorageContainerItem[]> GetTenantStorageContainersAsync(int itemId, string resourceGroupName, string accountName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantStorageContainers(itemId, resourceGroupName, accountName);
			});
		}

		public async Task<AzureStorageDataProtection> GetTenantStorageDataProtectionAsync(int itemId, string resourceGroupName, string accountName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantStorageDataProtection(itemId, resourceGroupName, accountName);
			});
		}

		public async Task<AzureAdvisorRecommendationItem[]> GetTenantAdvisorRecommendationsAsync(int itemId, string category)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantAdvisorRecommendations(itemId, category);
			});
		}

		/// <summary>
		/// The dates are forwarded without any check that from precedes to and without any
		/// DateTimeKind conversion. daily and amortized are independent flags that are passed
		/// through positionally.
		/// </summary>
		public async Task<AzureCostQueryResult> GetTenantAzureCostsAsync(int itemId, DateTime from, DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantAzureCosts(itemId, from, to, groupDimension, groupTagKey, daily, amortized);
			});
		}

		/// <summary>
		/// All ten parameters are forwarded in declaration order. Adjacent strings such as
		/// metricNames and aggregation, or interval and filter, share a type, so a reordering would
		/// compile but send wrong values.
		/// </summary>
		public async Task<AzureMetricQueryResult> GetTenantAzureResourceMetricsAsync(int itemId, string resourceId, string metricNames,
			string aggregation, DateTime from, DateTime to, string interval, string filter, int top, string orderBy)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantAzureResourceMetrics(itemId, resourceId, metricNames, aggregation,
					from, to, interval, filter, top, orderBy);
			});
		}

		public async Task<AzureStorageTierUsage> GetTenantStorageTierUsageAsync(int itemId, string resourceGroupName, string accountName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantStorageTierUsage(itemId, resourceGroupName, accountName);
			});
		}

		public async Task<AzureReservationRecommendationItem[]> GetTenantReservationRecommendationsAsync(int itemId, string lookBackPeriod)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantReservationRecommendations(itemId, lookBackPeriod);
			});
		}

		public async Task<AzureReservationItem[]> GetPartnerReservationsAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetPartnerReservations(itemId);
			});
		}

		/// <summary>
		/// Here daily comes before from and to, the reverse of GetTenantAzureCostsAsync, where the
		/// dates come first, so callers porting arguments between the two must reorder them.
		/// </summary>
		public async Task<AzureReservationUtilizationItem[]> GetPartnerReservationUtilizationAsync(int itemId, string reservationOrderId, string reservationId, bool daily, DateTime from, DateTime to)
		{
			return await Task.Run(() =>
			{
				return _base.GetPartnerReservationUtilization(itemId, reservationOrderId, reservationId, daily, from, to);
			});
		}

		public async Task<AzureSqlServerItem[]> GetTenantSqlServersAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantSqlServers(itemId);
			});
		}

		/// <summary>
		/// resourceGroupName is followed by serverName here. The same order is used by every
		/// server-scoped wrapper below.
		/// </summary>
		public async Task<AzureSqlFirewallRuleItem[]> GetTenantSqlServerFirewallRulesAsync(int itemId, string resourceGroupName, string serverName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantSqlServerFirewallRules(itemId, resourceGroupName, serverName);
			});
		}

		public async Task<AzureDefenderPlanItem[]> GetTenantDefenderPlansAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantDefenderPlans(itemId);
			});
		}

		public async Task<AzureDefenderSecureScore> GetTenantDefenderSecureScoreAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantDefenderSecureScore(itemId);
			});
		}

		public async Task<AzureDefenderSecurityContactItem[]> GetTenantDefenderSecurityContactsAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantDefenderSecurityContacts(itemId);
			});
		}

		public async Task<AzureMySqlServerItem[]> GetTenantMySqlFlexibleServersAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantMySqlFlexibleServers(itemId);
			});
		}

		/// <summary>
		/// The MySQL and PostgreSQL firewall wrappers both return AzureDbFirewallRuleItem arrays,
		/// so callers can handle either result with the same code.
		/// </summary>
		public async Task<AzureDbFirewallRuleItem[]> GetTenantMySqlFlexibleServerFirewallRulesAsync(int itemId, string resourceGroupName, string serverName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantMySqlFlexibleServerFirewallRules(itemId, resourceGroupName, serverName);
			});
		}

		public async Task<AzurePostgreSqlServerItem[]> GetTenantPostgreSqlFlexibleServersAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantPostgreSqlFlexibleServers(itemId);
			});
		}

		public async Task<AzureDbFirewallRuleItem[]> GetTenantPostgreSqlFlexibleServerFirewallRulesAsync(int itemId, string resourceGroupName, string serverName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantPostgreSqlFlexibleServerFirewallRules(itemId, resourceGroupName, serverName);
			});
		}

		public async Task<AzureCosmosDbAccountItem[]> GetTenantCosmosDbAccountsAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantCosmosDbAccounts(itemId);
			});
		}

		public async Task<AzureSqlDatabaseSecurityItem[]> GetTenantSqlDatabaseSecurityAsync(int itemId, string resourceGroupName, string serverName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantSqlDatabaseSecurity(itemId, resourceGroupName, serverName);
			});
		}

		/// <summary>
		/// This wrapper shares its server-scoped argument pattern with
		/// GetTenantSqlDatabaseSecurityAsync, and the policy array comes back from _base without a
		/// copy.
		/// </summary>
		public async Task<AzureSqlDatabaseBackupPolicy[]> GetTenantSqlDatabaseBackupPoliciesAsync(int itemId, string resourceGroupName, string serverName)
		{
			return await Task.Run(() =>
			{
				return _base.GetTenantSqlDatabaseBackupPolicies(itemId, resourceGroupName, serverName);
			});
		}
	}
}
