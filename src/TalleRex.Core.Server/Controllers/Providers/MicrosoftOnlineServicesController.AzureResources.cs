/*
 * Exposes Azure resource inventory, Microsoft 365 usage reports, Defender, backup, Key Vault,
 * Sentinel watchlist and directory lookups as HTTP POST actions on the partial
 * MicrosoftOnlineServicesController. Every action passes its arguments unchanged to the same-named
 * or near-same-named method on Provider and returns that result. The actions keep no state of
 * their own and do no validation. Most take an OrganizationO365Settings first. Per-resource
 * actions also need a resource group name and a resource name, and nothing here checks that these
 * exist. The three PST archive actions instead take tenant and storage account strings directly.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.Server.Controllers;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Linq;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Provides methods for interacting with Microsoft Online Services, including Azure resources, identity management,
    /// and security monitoring, via HTTP endpoints.
    /// </summary>
    /// <remarks>This controller exposes a comprehensive set of endpoints for retrieving and managing Azure
    /// infrastructure, such as networking, compute, storage, databases, and security configurations. Each method
    /// delegates processing to an underlying Microsoft Online Services provider. All methods use HTTP POST and require
    /// appropriate authorization. Methods typically require access to organization Office 365 settings and may return
    /// collections or objects representing Azure resources and their configurations.</remarks>
    public partial class MicrosoftOnlineServicesController : ApiControllerBase
    {
        /// <summary>
        /// Like the other actions in this file, the response is exactly what the provider returns,
        /// including null or an empty array. No filtering, paging or error handling happens here,
        /// so any exception from the provider propagates to the ASP.NET Core pipeline.
        /// </summary>
        [HttpPost]
        public AzureNetworkInterfaceItem[] GetNetworkInterfaces(OrganizationO365Settings o365Settings)
        {
            return Provider.GetNetworkInterfaces(o365Settings);
        }

        [HttpPost]
        public AzureApplicationGatewayItem[] GetApplicationGateways(OrganizationO365Settings o365Settings)
        {
            return Provider.GetApplicationGateways(o365Settings);
        }

        [HttpPost]
        public AzureVpnGatewayItem[] GetVpnGateways(OrganizationO365Settings o365Settings)
        {
            return Provider.GetVpnGateways(o365Settings);
        }

        [HttpPost]
        public AzureBastionHostItem[] GetBastionHosts(OrganizationO365Settings o365Settings)
        {
            return Provider.GetBastionHosts(o365Settings);
        }

        [HttpPost]
        public AzureDnsZoneItem[] GetDnsZones(OrganizationO365Settings o365Settings)
        {
            return Provider.GetDnsZones(o365Settings);
        }

        /// <summary>
        /// This call is scoped to a single zone. Both resourceGroupName and zoneName are forwarded
        /// as given, so a null or empty value reaches the provider unchecked rather than being
        /// rejected here.
        /// </summary>
        [HttpPost]
        public AzureDnsRecordSetItem[] GetDnsZoneRecordSets(OrganizationO365Settings o365Settings, string resourceGroupName, string zoneName)
        {
            return Provider.GetDnsZoneRecordSets(o365Settings, resourceGroupName, zoneName);
        }

        [HttpPost]
        public AzureVirtualMachineItem[] GetVirtualMachines(OrganizationO365Settings o365Settings)
        {
            return Provider.GetVirtualMachines(o365Settings);
        }

        /// <summary>
        /// Lists extensions for one virtual machine identified by resource group and VM name, both
        /// passed through without checking that the machine exists.
        /// </summary>
        [HttpPost]
        public AzureVmExtensionItem[] GetVirtualMachineExtensions(OrganizationO365Settings o365Settings, string resourceGroupName, string vmName)
        {
            return Provider.GetVirtualMachineExtensions(o365Settings, resourceGroupName, vmName);
        }

        [HttpPost]
        public AzureManagedDiskItem[] GetManagedDisks(OrganizationO365Settings o365Settings)
        {
            return Provider.GetManagedDisks(o365Settings);
        }

        /// <summary>
        /// Scoped to one workspace by resource group and workspace name, with the same pass-through
        /// behaviour as the other per-resource actions.
        /// </summary>
        [HttpPost]
        public AzureLogAnalyticsTableItem[] GetLogAnalyticsWorkspaceTables(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            return Provider.GetLogAnalyticsWorkspaceTables(o365Settings, resourceGroupName, workspaceName);
        }

        // ── Data Collection Rules ────────────────────────────────────────

        [HttpPost]
        public AzureDataCollectionEndpointItem[] GetDataCollectionEndpoints(OrganizationO365Settings o365Settings)
        {
            // Takes only the settings, so the scope of the returned endpoints is whatever the
            // provider applies for that organization.
            return Provider.GetDataCollectionEndpoints(o365Settings);
        }

        /// <summary>
        /// The action name ends in Read, but the provider method it calls does not. The endpoint's
        /// action name comes from this method's name, so renaming it changes what clients call
        /// without touching the provider call.
        /// </summary>
        [HttpPost]
        public DataCollectionRuleAssociationModel[] GetDataCollectionRuleAssociationsRead(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            return Provider.GetDataCollectionRuleAssociations(o365Settings, resourceGroupName);
        }

        // ── Copilot Usage ────────────────────────────────────────────────

        [HttpPost]
        public CopilotUsageUserDetailItem[] GetCopilotUsageUserDetail(OrganizationO365Settings o365Settings, string period)
        {
            // The period string is forwarded as is. Its accepted values are defined by the
            // provider, and an unknown or empty period is not rejected here.
            return Provider.GetCopilotUsageUserDetail(o365Settings, period);
        }

        /// <summary>
        /// Returns the provider's string without parsing it, so the client receives the summary in
        /// whatever text format the provider produces.
        /// </summary>
        [HttpPost]
        public string GetCopilotUserCountSummary(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetCopilotUserCountSummary(o365Settings, period);
        }

        /// <summary>
        /// Same shape as the summary action: the same period string goes in and an unparsed string
        /// comes back.
        /// </summary>
        [HttpPost]
        public string GetCopilotUserCountTrend(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetCopilotUserCountTrend(o365Settings, period);
        }

        [HttpPost]
        public OAuth2PermissionGrantReportItem[] GetOAuth2PermissionGrantsReport(OrganizationO365Settings o365Settings)
        {
            // Returns the whole grant report in one array. The paged action below is the
            // alternative when the result is large.
            return Provider.GetOAuth2PermissionGrantsReport(o365Settings);
        }

        [HttpPost]
        public OAuth2PermissionGrantsPage GetOAuth2PermissionGrantsReportPage(OrganizationO365Settings o365Settings, int pageSize, string pageToken)
        {
            // This is the paged counterpart of the full report. The pageSize and pageToken values
            // go to the provider unchanged, so zero, negative or unknown token values are not
            // rejected by the controller.
            return Provider.GetOAuth2PermissionGrantsReportPage(o365Settings, pageSize, pageToken);
        }

        [HttpPost]
        public AzureCognitiveServicesAccountItem[] GetCognitiveServicesAccounts(OrganizationO365Settings o365Settings)
        {
            return Provider.GetCognitiveServicesAccounts(o365Settings);
        }

        [HttpPost]
        public AzureCognitiveServicesDeploymentItem[] GetCognitiveServicesDeployments(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            // Scoped to one account by resource group and account name, which the caller must
            // supply.
            return Provider.GetCognitiveServicesDeployments(o365Settings, resourceGroupName, accountName);
        }

        [HttpPost]
        public AzureMachineLearningWorkspaceItem[] GetMachineLearningWorkspaces(OrganizationO365Settings o365Settings)
        {
            return Provider.GetMachineLearningWorkspaces(o365Settings);
        }

        [HttpPost]
        public string GetSharePointSiteUsageDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            // Returns the provider's text unchanged. Like the usage-report actions below, it takes
            // only the settings and a period string.
            return Provider.GetSharePointSiteUsageDetailCsv(o365Settings, period);
        }

        // ── Microsoft 365 Usage Reports ──────────────────────────────────

        [HttpPost]
        public string GetOffice365ActiveUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            // Each usage-report action from here through the mailbox report takes the same two
            // arguments and returns the provider's string as is. The controller neither parses the
            // text nor checks period.
            return Provider.GetOffice365ActiveUserDetailCsv(o365Settings, period);
        }

        [HttpPost]
        public string GetEmailActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetEmailActivityUserDetailCsv(o365Settings, period);
        }

        [HttpPost]
        public string GetTeamsUserActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetTeamsUserActivityUserDetailCsv(o365Settings, period);
        }

        [HttpPost]
        public string GetOneDriveActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetOneDriveActivityUserDetailCsv(o365Settings, period);
        }

        [HttpPost]
        public string GetSharePointActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetSharePointActivityUserDetailCsv(o365Settings, period);
        }

        [HttpPost]
        public string GetOffice365ServicesUserCountsCsv(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetOffice365ServicesUserCountsCsv(o365Settings, period);
        }

        [HttpPost]
        public string GetMailboxUsageDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return Provider.GetMailboxUsageDetailCsv(o365Settings, period);
        }

        /// <summary>
        /// Returns the provider's boolean directly. Unlike the report actions, it takes no period.
        /// </summary>
        [HttpPost]
        public bool GetReportNamesConcealed(OrganizationO365Settings o365Settings)
        {
            return Provider.GetReportNamesConcealed(o365Settings);
        }

        // ── SharePoint Tenant Settings ───────────────────────────────────

        [HttpPost]
        public SharePointTenantSettingsModel GetSharePointTenantSettings(OrganizationO365Settings o365Settings)
        {
            return Provider.GetSharePointTenantSettings(o365Settings);
        }

        [HttpPost]
        public AzureStorageAccountsItem[] GetStorageAccounts(OrganizationO365Settings o365Settings)
        {
            // Lists storage accounts for the organization. The container, data protection and tier
            // usage actions each address one of these accounts by resource group and account name.
            return Provider.GetStorageAccounts(o365Settings);
        }

        [HttpPost]
        public AzureStorageContainerItem[] GetStorageContainers(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            // Both names are forwarded unchecked, so an account that does not exist is handled
            // entirely by the provider.
            return Provider.GetStorageContainers(o365Settings, resourceGroupName, accountName);
        }

        [HttpPost]
        public AzureStorageDataProtection GetStorageDataProtection(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            // Returns a single data-protection object for one account rather than an array.
            return Provider.GetStorageDataProtection(o365Settings, resourceGroupName, accountName);
        }

        [HttpPost]
        public AzureSqlServerItem[] GetSqlServers(OrganizationO365Settings o365Settings)
        {
            // Lists SQL servers. The firewall, database security, backup policy and auditing
            // actions below each address one server by resource group and server name.
            return Provider.GetSqlServers(o365Settings);
        }

        // ── Azure Cost Management + Advisor ─────────────────────────────

        [HttpPost]
        public AzureAdvisorRecommendationItem[] GetAdvisorRecommendationsByCategory(OrganizationO365Settings o365Settings, string category)
        {
            // The action is named GetAdvisorRecommendationsByCategory but calls
            // GetAdvisorRecommendations. The category value is forwarded as given, and the
            // controller maps no null or empty category to a default.
            return Provider.GetAdvisorRecommendations(o365Settings, category);
        }

        [HttpPost]
        public AzureCostQueryResult GetAzureCosts(OrganizationO365Settings o365Settings, DateTime from, DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
        {
            // The from and to values are not ordered or range-checked here. The groupDimension,
            // groupTagKey, daily and amortized values are forwarded together, and how they combine
            // is decided by the provider.
            return Provider.GetAzureCosts(o365Settings, from, to, groupDimension, groupTagKey, daily, amortized);
        }

        [HttpPost]
        public AzureMetricQueryResult GetAzureResourceMetrics(OrganizationO365Settings o365Settings,
            string resourceId, string metricNames, string aggregation,
            DateTime from, DateTime to, string interval, string filter,
            int top, string orderBy)
        {
            // All ten arguments reach the provider in the order declared. Several are adjacent
            // strings (metricNames, aggregation, interval, filter, orderBy), so reordering
            // parameters here or in this call would silently swap values rather than fail to
            // compile.
            return Provider.GetAzureResourceMetrics(o365Settings,
                resourceId, metricNames, aggregation, from, to,
                interval, filter, top, orderBy);
        }

        [HttpPost]
        public AzureStorageTierUsage GetStorageTierUsage(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            // Returns one usage object for a single storage account named by resource group and
            // account name.
            return Provider.GetStorageTierUsage(o365Settings, resourceGroupName, accountName);
        }

        [HttpPost]
        public AzureReservationRecommendationItem[] GetReservationRecommendations(OrganizationO365Settings o365Settings, string lookBackPeriod)
        {
            // The lookBackPeriod string is passed through unchecked, and its accepted values are
            // up to the provider.
            return Provider.GetReservationRecommendations(o365Settings, lookBackPeriod);
        }

        [HttpPost]
        public AzureReservationItem[] GetPartnerReservations(OrganizationO365Settings o365Settings)
        {
            return Provider.GetPartnerReservations(o365Settings);
        }

        /// <summary>
        /// The argument order, with daily before from and to, matches the provider call. As with
        /// the metrics action, swapping the two id strings or the two DateTime values would still
        /// compile.
        /// </summary>
        [HttpPost]
        public AzureReservationUtilizationItem[] GetPartnerReservationUtilization(
            OrganizationO365Settings o365Settings,
            string reservationOrderId,
            string reservationId,
            bool daily,
            DateTime from,
            DateTime to)
        {
            return Provider.GetPartnerReservationUtilization(o365Settings, reservationOrderId, reservationId, daily, from, to);
        }

        [HttpPost]
        public AzureSqlFirewallRuleItem[] GetSqlServerFirewallRules(OrganizationO365Settings o365Settings,
            string resourceGroupName, string serverName)
        {
            // Returns the firewall rules of one SQL server. This uses a different item type from
            // the MySQL and PostgreSQL rule actions.
            return Provider.GetSqlServerFirewallRules(o365Settings, resourceGroupName, serverName);
        }

        // ── Defender for Cloud (plans, score, security contacts) ───────────

        [HttpPost]
        public AzureDefenderPlanItem[] GetDefenderPlans(OrganizationO365Settings o365Settings)
        {
            // Takes only the settings and returns the plans array from the provider unchanged.
            return Provider.GetDefenderPlans(o365Settings);
        }

        [HttpPost]
        public AzureDefenderSecureScore GetDefenderSecureScore(OrganizationO365Settings o365Settings)
        {
            // Returns a single score object rather than an array.
            return Provider.GetDefenderSecureScore(o365Settings);
        }

        [HttpPost]
        public AzureDefenderSecurityContactItem[] GetDefenderSecurityContacts(OrganizationO365Settings o365Settings)
        {
            return Provider.GetDefenderSecurityContacts(o365Settings);
        }

        [HttpPost]
        public AzureMySqlServerItem[] GetMySqlFlexibleServers(OrganizationO365Settings o365Settings)
        {
            // Lists MySQL flexible servers. Their firewall rules come from the next action.
            return Provider.GetMySqlFlexibleServers(o365Settings);
        }

        [HttpPost]
        public AzureDbFirewallRuleItem[] GetMySqlFlexibleServerFirewallRules(OrganizationO365Settings o365Settings,
            string resourceGroupName, string serverName)
        {
            // Shares the AzureDbFirewallRuleItem result type with the PostgreSQL firewall rule
            // action, so a change to that type affects both endpoints.
            return Provider.GetMySqlFlexibleServerFirewallRules(o365Settings, resourceGroupName, serverName);
        }

        [HttpPost]
        public AzurePostgreSqlServerItem[] GetPostgreSqlFlexibleServers(OrganizationO365Settings o365Settings)
        {
            return Provider.GetPostgreSqlFlexibleServers(o365Settings);
        }

        [HttpPost]
        public AzureDbFirewallRuleItem[] GetPostgreSqlFlexibleServerFirewallRules(OrganizationO365Settings o365Settings,
            string resourceGroupName, string serverName)
        {
            // Uses the same rule item type as the MySQL action but calls a separate provider
            // method.
            return Provider.GetPostgreSqlFlexibleServerFirewallRules(o365Settings, resourceGroupName, serverName);
        }

        [HttpPost]
        public AzureCosmosDbAccountItem[] GetCosmosDbAccounts(OrganizationO365Settings o365Settings)
        {
            // Lists Cosmos DB accounts with only the settings as input.
            return Provider.GetCosmosDbAccounts(o365Settings);
        }

        [HttpPost]
        public AzureSqlDatabaseSecurityItem[] GetSqlDatabaseSecurity(OrganizationO365Settings o365Settings,
            string resourceGroupName, string serverName)
        {
            // Returns one security item per database of the given server, as built by the
            // provider.
            return Provider.GetSqlDatabaseSecurity(o365Settings, resourceGroupName, serverName);
        }

        [HttpPost]
        public AzureSqlDatabaseBackupPolicy[] GetSqlDatabaseBackupPolicies(OrganizationO365Settings o365Settings,
            string resourceGroupName, string serverName)
        {
            // Like the security action, this is scoped to one server and returns an array of
            // per-database policies.
            return Provider.GetSqlDatabaseBackupPolicies(o365Settings, resourceGroupName, serverName);
        }

        [HttpPost]
        public AzureSqlServerAuditingSettings GetSqlServerAuditingSettings(OrganizationO365Settings o365Settings,
            string resourceGroupName, string serverName)
        {
            // Returns a single auditing settings object for the server, not one per database.
            return Provider.GetSqlServerAuditingSettings(o365Settings, resourceGroupName, serverName);
        }

        // ── Azure Activity Log

        /// <summary>
        /// Returns Azure Activity Log events for the tenant-wide subscription within the specified
        /// UTC time range.
        /// </summary>
        [HttpPost]
        public AzureActivityLogEvent[] GetActivityLog(OrganizationO365Settings o365Settings, DateTime fromUtc, DateTime toUtc)
        {
            // The controller neither converts nor checks DateTime.Kind, so values bound without a
            // UTC kind are forwarded as they are. An inverted range is also not rejected here.
            return Provider.GetActivityLog(o365Settings, fromUtc, toUtc);
        }

        [HttpPost]
        public AzureRecoveryServicesVaultItem[] GetRecoveryServicesVaults(OrganizationO365Settings o365Settings)
        {
            // Lists Recovery Services vaults. The backup config and backup job actions address one
            // of them by resource group and vault name.
            return Provider.GetRecoveryServicesVaults(o365Settings);
        }

        [HttpPost]
        public AzureRecoveryServicesVaultConfig GetRecoveryServicesVaultBackupConfig(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string vaultName)
        {
            // Returns a single configuration object for the named vault.
            return Provider.GetRecoveryServicesVaultBackupConfig(o365Settings, resourceGroupName, vaultName);
        }

        [HttpPost]
        public AzureBackupJobItem[] GetRecoveryServicesBackupJobs(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            // Returns the job list for one vault, with both names passed through unchecked.
            return Provider.GetRecoveryServicesBackupJobs(o365Settings, resourceGroupName, vaultName);
        }

        [HttpPost]
        public AzureBackupVaultItem[] GetBackupVaults(OrganizationO365Settings o365Settings)
        {
            // Backup vaults are a separate list from Recovery Services vaults and have their own
            // config action below.
            return Provider.GetBackupVaults(o365Settings);
        }

        [HttpPost]
        public AzureBackupVaultConfig GetBackupVaultConfig(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string vaultName)
        {
            // Returns one configuration object for the named backup vault.
            return Provider.GetBackupVaultConfig(o365Settings, resourceGroupName, vaultName);
        }

        [HttpPost]
        public AzureResourceLockItem[] GetResourceLocks(OrganizationO365Settings o365Settings)
        {
            // Takes only the settings, so the scope of the returned locks is decided by the
            // provider.
            return Provider.GetResourceLocks(o365Settings);
        }

        [HttpPost]
        public AzureKeyVaultItem[] GetKeyVaults(OrganizationO365Settings o365Settings)
        {
            // Lists Key Vaults. The two metadata actions below address one vault by resource group
            // and vault name.
            return Provider.GetKeyVaults(o365Settings);
        }

        [HttpPost]
        public AzureKeyVaultObjectItem[] GetKeyVaultSecretsMetadata(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            // Secrets and keys both come back as AzureKeyVaultObjectItem arrays from separate
            // provider methods.
            return Provider.GetKeyVaultSecretsMetadata(o365Settings, resourceGroupName, vaultName);
        }

        [HttpPost]
        public AzureKeyVaultObjectItem[] GetKeyVaultKeysMetadata(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            // Mirrors the secrets metadata action, calling the keys method with the same vault
            // arguments.
            return Provider.GetKeyVaultKeysMetadata(o365Settings, resourceGroupName, vaultName);
        }

        [HttpPost]
        public AzureAppServiceCertificateItem[] GetAppServiceCertificates(OrganizationO365Settings o365Settings)
        {
            // Lists App Service certificates using only the settings.
            return Provider.GetAppServiceCertificates(o365Settings);
        }
        
        [HttpPost]
        public AzureAppServiceItem[] GetAppServices(OrganizationO365Settings o365Settings)
        {
            // Lists App Services. The backups action addresses one of them by resource group and
            // site name.
            return Provider.GetAppServices(o365Settings);
        }

        [HttpPost]
        public AzureAppServiceBackupItem[] GetAppServiceBackups(OrganizationO365Settings o365Settings, string resourceGroupName, string siteName)
        {
            // Returns the backups of one site identified by resource group and site name.
            return Provider.GetAppServiceBackups(o365Settings, resourceGroupName, siteName);
        }

        /// <summary>
        /// The method name has no Get prefix, so the action name is StorageAccountNameAvailability.
        /// The name is not format-checked here before the provider evaluates it.
        /// </summary>
        [HttpPost]
        public StorageAccountNameAvailability StorageAccountNameAvailability(OrganizationO365Settings o365Settings, string name)
        {
            return Provider.StorageAccountNameAvailability(o365Settings, name);
        }

        /// <summary>
        /// Passes the whole request object to the provider and returns the account item the
        /// provider produces. Nothing in the request is inspected here.
        /// </summary>
        [HttpPost]
        public AzureStorageAccountsItem CreateStorageAccount(OrganizationO365Settings o365Settings, CreateStorageAccountRequest request)
        {
            return Provider.CreateStorageAccount(o365Settings, request);
        }

        /// <summary>
        /// This parameter is named settings rather than o365Settings, which matters to any client
        /// that binds arguments by parameter name.
        /// </summary>
        [HttpPost]
        public string GetO365UserAzureObjectId(OrganizationO365Settings settings, string userPrincipalName)
        {
            return Provider.GetO365UserAzureObjectId(settings, userPrincipalName);
        }

        /// <summary>
        /// Takes no OrganizationO365Settings. The tenant and storage account are identified only by
        /// the strings given, and this action takes an account id where the content action takes an
        /// account name.
        /// </summary>
        [HttpPost]
        public FileProperties[] GetPstArchivesProperties(string tenantId, string storageAccountId)
        {
            return Provider.GetPstArchivesProperties(tenantId, storageAccountId);
        }

        /// <summary>
        /// The content comes back as a single byte array from the provider, so the whole archive is
        /// held in memory for the response.
        /// </summary>
        [HttpPost]
        public byte[] GetPstArchiveContent(string tenantId, string fileName, string storageAccountName)
        {
            return Provider.GetPstArchiveContent(tenantId, fileName, storageAccountName);
        }

        /// <summary>
        /// Takes neither a tenant nor settings. The account is addressed by name and the
        /// caller-supplied key, and a null Uri from the provider is passed on as null.
        /// </summary>
        [HttpPost]
        public Uri? GetPstArchiveSasUri(string fileName, string storageAccountName, string key)
        {
            return Provider.GetPstArchiveSasUri(fileName, storageAccountName, key);
        }

        [HttpPost]
        public SentinelWatchlist[] GetSentinelWatchLists(OrganizationO365Settings o365Settings, GetSentinelWatchlistsRequest request)
        {
            // The ?.ToArray() call copies the provider's sequence into an array for the response
            // and keeps a null result as null instead of throwing. This and the other ?.ToArray()
            // calls are why System.Linq is imported.
            return Provider.GetSentinelWatchLists(o365Settings, request)?.ToArray();
        }

        [HttpPost]
        public SentinelWatchlist CreateOrUpdateSentinelWatchList(OrganizationO365Settings o365Settings, CreateOrUpdateSentinelWatchlistRequest request)
        {
            // Forwards the request object whole and returns the watchlist the provider reports
            // after the create or update.
            return Provider.CreateOrUpdateSentinelWatchList(o365Settings, request);
        }

        /// <summary>
        /// This action returns nothing, so ASP.NET Core answers with an empty success response
        /// unless the provider throws.
        /// </summary>
        [HttpPost]
        public void DeleteSentinelWatchList(OrganizationO365Settings o365Settings, DeleteSentinelWatchlistRequest request)
        {
            Provider.DeleteSentinelWatchList(o365Settings, request);
        }

        [HttpPost]
        public SentinelWatchlistItem[] GetSentinelWatchListItems(OrganizationO365Settings o365Settings, GetSentinelWatchlistItemsRequest request)
        {
            // Uses the same null-preserving ?.ToArray() conversion as the watchlist listing.
            return Provider.GetSentinelWatchListItems(o365Settings, request)?.ToArray();
        }

        /// <summary>
        /// Like the watchlist delete, this returns no body. Success is signalled only by the
        /// absence of an exception.
        /// </summary>
        [HttpPost]
        public void DeleteSentinelWatchListItem(OrganizationO365Settings o365Settings, DeleteSentinelWatchlistItemRequest request)
        {
            Provider.DeleteSentinelWatchListItem(o365Settings, request);
        }

        [HttpPost]
        public AzureSubscriptionModel[] GetAzureSubscriptions(OrganizationO365Settings o365Settings)
        {
            // A null subscription sequence stays null, and any other sequence is copied into a new
            // array.
            return Provider.GetAzureSubscriptions(o365Settings)?.ToArray();
        }

        [HttpPost]
        public AzureOMSWorkspace[] GetAzureWorkspacesSimplify(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            // Scoped to one subscription id, which is forwarded unchecked. The result is converted
            // with the same null-preserving ?.ToArray().
            return Provider.GetAzureWorkspacesSimplify(o365Settings, subscriptionId)?.ToArray();
        }

        [HttpPost]
        public MdmApplicationModel GetMdmApplication(OrganizationO365Settings o365Settings, string appId)
        {
            // Looks up one application by appId and returns the provider's model, or whatever the
            // provider returns when nothing matches.
            return Provider.GetMdmApplication(o365Settings, appId);
        }
        
        [HttpPost]
        public SecureScoresModel GetSecureScores(OrganizationO365Settings o365Settings, int? top)
        {
            // The top value is nullable, and a null value is forwarded as null, so the provider
            // decides how many scores to return when none is given.
            return Provider.GetSecureScores(o365Settings, top);
        }
    }
}
