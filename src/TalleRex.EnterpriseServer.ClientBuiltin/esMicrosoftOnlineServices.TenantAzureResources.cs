/*
 * Gives callers awaitable versions of tenant-level Azure and Microsoft 365 queries by running the
 * matching synchronous method of _base on a thread-pool thread through Task.Run and awaiting its
 * result. Every method forwards its arguments unchanged and returns whatever _base returns. Null
 * results and exceptions therefore come through as they are, with exceptions rethrown at the
 * await. No method here keeps state of its own; _base is the only member they all share.
 * Multi-step flows, such as starting an audit log query and then asking for its status and records
 * by identifier, depend on the caller making the calls in order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esMicrosoftOnlineServices
    {
        #region SQL

        /// <summary>
        /// Both names reach _base untouched, and an empty or null name is not checked here. Any
        /// exception _base throws for them is raised on the pool thread and rethrown to the
        /// awaiting caller.
        /// </summary>
        public async Task<AzureSqlServerAuditingSettings> GetTenantSqlServerAuditingSettingsAsync(int itemId, string resourceGroupName, string serverName)
        {
            // Task.Run moves the blocking call off the caller's thread. Because await unwraps the
            // inner result, callers receive AzureSqlServerAuditingSettings rather than a nested
            // task.
            return await Task.Run(() => _base.GetTenantSqlServerAuditingSettings(itemId, resourceGroupName, serverName));
        }
        #endregion

        #region Activity
        /// <summary>
        /// The window bounds are passed as given. Nothing here converts them to UTC or checks that
        /// fromUtc precedes toUtc, so a DateTime whose Kind is Local reaches _base unchanged.
        /// </summary>
        public async Task<AzureActivityLogEvent[]> GetTenantActivityLogAsync(int itemId, DateTime fromUtc, DateTime toUtc)
        {
            // The array from _base is returned as the same reference. A null result is not
            // replaced by an empty array.
            return await Task.Run(() => _base.GetTenantActivityLog(itemId, fromUtc, toUtc));
        }
        #endregion
        #region Recovery Services

        /// <summary>
        /// Takes only itemId, unlike the config and jobs calls below, which also need the
        /// resourceGroupName and vaultName of one vault.
        /// </summary>
        public async Task<AzureRecoveryServicesVaultItem[]> GetTenantRecoveryServicesVaultsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantRecoveryServicesVaults(itemId));
        }

        /// <summary>
        /// The resourceGroupName and vaultName pair names one vault. Nothing here ties that pair to
        /// an earlier listing, so the caller supplies both strings.
        /// </summary>
        public async Task<AzureRecoveryServicesVaultConfig> GetTenantRecoveryServicesVaultBackupConfigAsync(int itemId, string resourceGroupName, string vaultName)
        {
            return await Task.Run(() => _base.GetTenantRecoveryServicesVaultBackupConfig(itemId, resourceGroupName, vaultName));
        }

        /// <summary>
        /// Uses the same vault pair as the config call. No cancellation token is accepted, so the
        /// job listing runs to completion on the pool thread even if the caller stops waiting.
        /// </summary>
        public async Task<AzureBackupJobItem[]> GetTenantRecoveryServicesBackupJobsAsync(int itemId, string resourceGroupName, string vaultName)
        {
            return await Task.Run(() => _base.GetTenantRecoveryServicesBackupJobs(itemId, resourceGroupName, vaultName));
        }
        #endregion

        #region Backup (Data Protection)

        /// <summary>
        /// Returns AzureBackupVaultItem entries, a different type from the Recovery Services vault
        /// items above, so the two lists are not interchangeable.
        /// </summary>
        public async Task<AzureBackupVaultItem[]> GetTenantBackupVaultsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantBackupVaults(itemId));
        }

        /// <summary>
        /// Follows the same resourceGroupName and vaultName shape as the Recovery Services config
        /// call, but returns AzureBackupVaultConfig.
        /// </summary>
        public async Task<AzureBackupVaultConfig> GetTenantBackupVaultConfigAsync(int itemId, string resourceGroupName, string vaultName)
        {
            return await Task.Run(() => _base.GetTenantBackupVaultConfig(itemId, resourceGroupName, vaultName));
        }
        #endregion

        #region Resource Management

        /// <summary>
        /// Only itemId selects what is listed; no resource group filter is offered at this level.
        /// </summary>
        public async Task<AzureResourceLockItem[]> GetTenantResourceLocksAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantResourceLocks(itemId));
        }
        #endregion
        #region Network

        /// <summary>
        /// The six network listings that follow share one shape: itemId in, an array out, one
        /// Task.Run each. Awaiting them one after another runs them in sequence. Starting them all
        /// first and awaiting Task.WhenAll lets them overlap on separate pool threads.
        /// </summary>
        public async Task<AzureNetworkSecurityGroupItem[]> GetTenantNetworkSecurityGroupsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantNetworkSecurityGroups(itemId));
        }

        public async Task<AzurePublicIpAddressItem[]> GetTenantPublicIpAddressesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantPublicIpAddresses(itemId));
        }

        public async Task<AzureNetworkInterfaceItem[]> GetTenantNetworkInterfacesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantNetworkInterfaces(itemId));
        }

        public async Task<AzureApplicationGatewayItem[]> GetTenantApplicationGatewaysAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantApplicationGateways(itemId));
        }

        public async Task<AzureVpnGatewayItem[]> GetTenantVpnGatewaysAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantVpnGateways(itemId));
        }

        public async Task<AzureBastionHostItem[]> GetTenantBastionHostsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantBastionHosts(itemId));
        }
        #endregion

        #region DNS / Azure DNS

        /// <summary>
        /// Zones are listed from itemId alone. Reading the record sets of one zone requires its
        /// resourceGroupName and zoneName, which are passed to the next method.
        /// </summary>
        public async Task<AzureDnsZoneItem[]> GetTenantDnsZonesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantDnsZones(itemId));
        }

        public async Task<AzureDnsRecordSetItem[]> GetTenantDnsZoneRecordSetsAsync(int itemId, string resourceGroupName, string zoneName)
        {
            return await Task.Run(() => _base.GetTenantDnsZoneRecordSets(itemId, resourceGroupName, zoneName));
        }
        #endregion
        #region Virtual Machines

        /// <summary>
        /// Virtual machines and managed disks are both listed from itemId alone. Extensions are
        /// fetched per machine, using resourceGroupName and vmName.
        /// </summary>
        public async Task<AzureVirtualMachineItem[]> GetTenantVirtualMachinesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantVirtualMachines(itemId));
        }

        /// <summary>
        /// A null or empty vmName is forwarded as is; whatever _base does with it surfaces at the
        /// await.
        /// </summary>
        public async Task<AzureVmExtensionItem[]> GetTenantVirtualMachineExtensionsAsync(int itemId, string resourceGroupName, string vmName)
        {
            return await Task.Run(() => _base.GetTenantVirtualMachineExtensions(itemId, resourceGroupName, vmName));
        }

        public async Task<AzureManagedDiskItem[]> GetTenantManagedDisksAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantManagedDisks(itemId));
        }
        #endregion
        #region Log Analytics (OMS Workspaces)

        /// <summary>
        /// Fetches only the tables of the workspace named by resourceGroupName and workspaceName.
        /// The simplified methods near the end return workspace arrays of type AzureOMSWorkspace.
        /// </summary>
        public async Task<AzureLogAnalyticsTableItem[]> GetTenantLogAnalyticsWorkspaceTablesAsync(int itemId, string resourceGroupName, string workspaceName)
        {
            return await Task.Run(() => _base.GetTenantLogAnalyticsWorkspaceTables(itemId, resourceGroupName, workspaceName));
        }
        #endregion
        #region Monitor / Data Collection Rules, Endpoints, Associations

        /// <summary>
        /// Endpoints are listed from itemId alone, while the associations below are narrowed by
        /// resourceGroupName. Associations come back as DataCollectionRuleAssociationModel rather
        /// than an Item type.
        /// </summary>
        public async Task<AzureDataCollectionEndpointItem[]> GetTenantDataCollectionEndpointsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantDataCollectionEndpoints(itemId));
        }

        public async Task<DataCollectionRuleAssociationModel[]> GetTenantDataCollectionRuleAssociationsAsync(int itemId, string resourceGroupName)
        {
            return await Task.Run(() => _base.GetTenantDataCollectionRuleAssociations(itemId, resourceGroupName));
        }
        #endregion
        #region AI Services (Azure AI Services + Machine Learning)

        /// <summary>
        /// The period string is forwarded unvalidated, so any format it must follow is decided by
        /// _base.
        /// </summary>
        public async Task<CopilotUsageUserDetailItem[]> GetTenantCopilotUsageUserDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantCopilotUsageUserDetail(itemId, period));
        }

        #region Microsoft 365 Reports

        /// <summary>
        /// The report methods in this region return a plain string instead of a typed array,
        /// leaving any parsing of the contents to the caller.
        /// </summary>
        public async Task<string> GetTenantOffice365ActiveUserDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantOffice365ActiveUserDetail(itemId, period));
        }

        public async Task<string> GetTenantEmailActivityUserDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantEmailActivityUserDetail(itemId, period));
        }

        public async Task<string> GetTenantTeamsUserActivityUserDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantTeamsUserActivityUserDetail(itemId, period));
        }

        public async Task<string> GetTenantOneDriveActivityUserDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantOneDriveActivityUserDetail(itemId, period));
        }

        public async Task<string> GetTenantSharePointActivityUserDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantSharePointActivityUserDetail(itemId, period));
        }

        public async Task<string> GetTenantOffice365ServicesUserCountsAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantOffice365ServicesUserCounts(itemId, period));
        }

        public async Task<string> GetTenantMailboxUsageDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantMailboxUsageDetail(itemId, period));
        }

        /// <summary>
        /// Returns a bool and takes no period, unlike the report calls around it.
        /// </summary>
        public async Task<bool> GetTenantReportNamesConcealedAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantReportNamesConcealed(itemId));
        }

        /// <summary>
        /// The summary and the trend below each make a separate round trip through Task.Run with
        /// the same period argument.
        /// </summary>
        public async Task<string> GetTenantCopilotUserCountSummaryAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantCopilotUserCountSummary(itemId, period));
        }

        public async Task<string> GetTenantCopilotUserCountTrendAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantCopilotUserCountTrend(itemId, period));
        }
        #endregion

        #region Azure AD OAuth2 Permission Grants

        /// <summary>
        /// Returns every grant in one array; the paged variant below fetches one slice per call.
        /// </summary>
        public async Task<OAuth2PermissionGrantReportItem[]> GetTenantOAuth2PermissionGrantsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantOAuth2PermissionGrants(itemId));
        }

        /// <summary>
        /// pageSize and pageToken pass through unchecked, and no default is applied to a null
        /// token. This token-based paging differs from the integer pageIndex used by the Azure
        /// resources page call.
        /// </summary>
        public async Task<OAuth2PermissionGrantsPage> GetTenantOAuth2PermissionGrantsPageAsync(int itemId, int pageSize, string pageToken)
        {
            return await Task.Run(() => _base.GetTenantOAuth2PermissionGrantsPage(itemId, pageSize, pageToken));
        }
        #endregion

        #region Audit Log

        /// <summary>
        /// daysBack is forwarded as is, so zero or a negative value is not rejected here. The call
        /// returns an AuditLogQuery, the same type the status call returns.
        /// </summary>
        public async Task<AuditLogQuery> StartTenantCopilotInteractionAuditQueryAsync(int itemId, int daysBack)
        {
            return await Task.Run(() => _base.StartTenantCopilotInteractionAuditQuery(itemId, daysBack));
        }

        /// <summary>
        /// fromUtc, the nullable toUtc, the four string arrays and freeText all reach _base as
        /// given. Null arrays and a null toUtc are passed through rather than replaced.
        /// </summary>
        public async Task<AuditLogQuery> StartTenantAuditLogQueryAsync(int itemId, DateTime fromUtc, DateTime? toUtc, string[] operations, string[] userPrincipalNames, string[] recordTypes, string[] objectIds, string freeText)
        {
            return await Task.Run(() => _base.StartTenantAuditLogQuery(itemId, fromUtc, toUtc, operations, userPrincipalNames, recordTypes, objectIds, freeText));
        }

        /// <summary>
        /// The status and records calls take a queryId string. The caller must keep that identifier
        /// between calls, because this class stores nothing about a started query.
        /// </summary>
        public async Task<AuditLogQuery> GetTenantAuditLogQueryStatusAsync(int itemId, string queryId)
        {
            return await Task.Run(() => _base.GetTenantAuditLogQueryStatus(itemId, queryId));
        }

        /// <summary>
        /// Returns all records of the query in one array. The paged method below takes pageSize and
        /// pageToken instead.
        /// </summary>
        public async Task<AuditLogRecord[]> GetTenantAuditLogQueryRecordsAsync(int itemId, string queryId)
        {
            return await Task.Run(() => _base.GetTenantAuditLogQueryRecords(itemId, queryId));
        }

        public async Task<AuditLogRecordsPage> GetTenantAuditLogQueryRecordsPageAsync(int itemId, string queryId, int pageSize, string pageToken)
        {
            return await Task.Run(() => _base.GetTenantAuditLogQueryRecordsPage(itemId, queryId, pageSize, pageToken));
        }
        #endregion

        /// <summary>
        /// These AI listings sit after the nested report, grant and audit regions but still inside
        /// the AI Services region. Accounts are listed from itemId, while deployments need the
        /// account's resourceGroupName and accountName.
        /// </summary>
        public async Task<AzureCognitiveServicesAccountItem[]> GetTenantCognitiveServicesAccountsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantCognitiveServicesAccounts(itemId));
        }

        public async Task<AzureCognitiveServicesDeploymentItem[]> GetTenantCognitiveServicesDeploymentsAsync(int itemId, string resourceGroupName, string accountName)
        {
            return await Task.Run(() => _base.GetTenantCognitiveServicesDeployments(itemId, resourceGroupName, accountName));
        }

        public async Task<AzureMachineLearningWorkspaceItem[]> GetTenantMachineLearningWorkspacesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantMachineLearningWorkspaces(itemId));
        }
        #endregion

        #region SharePoint Online

        /// <summary>
        /// Returns a string and takes a period, like the report methods. The settings call below
        /// returns a typed SharePointTenantSettingsModel instead.
        /// </summary>
        public async Task<string> GetTenantSharePointSiteUsageDetailAsync(int itemId, string period)
        {
            return await Task.Run(() => _base.GetTenantSharePointSiteUsageDetail(itemId, period));
        }

        public async Task<SharePointTenantSettingsModel> GetTenantSharePointTenantSettingsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantSharePointTenantSettings(itemId));
        }
        #endregion

        #region Key Vault

        /// <summary>
        /// After vaults are listed, the secrets and keys metadata of one vault are read by
        /// resourceGroupName and vaultName. Both return AzureKeyVaultObjectItem, so the two lists
        /// share one element type.
        /// </summary>
        public async Task<AzureKeyVaultItem[]> GetTenantKeyVaultsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantKeyVaults(itemId));
        }

        public async Task<AzureKeyVaultObjectItem[]> GetTenantKeyVaultSecretsMetadataAsync(int itemId, string resourceGroupName, string vaultName)
        {
            return await Task.Run(() => _base.GetTenantKeyVaultSecretsMetadata(itemId, resourceGroupName, vaultName));
        }

        public async Task<AzureKeyVaultObjectItem[]> GetTenantKeyVaultKeysMetadataAsync(int itemId, string resourceGroupName, string vaultName)
        {
            return await Task.Run(() => _base.GetTenantKeyVaultKeysMetadata(itemId, resourceGroupName, vaultName));
        }
        #endregion

        #region Web Apps (App Service)

        /// <summary>
        /// Certificates and app services are listed from itemId alone. Backups are fetched per
        /// site, using resourceGroupName and siteName.
        /// </summary>
        public async Task<AzureAppServiceCertificateItem[]> GetTenantAppServiceCertificatesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantAppServiceCertificates(itemId));
        }

        public async Task<AzureAppServiceItem[]> GetTenantAppServicesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantAppServices(itemId));
        }

        public async Task<AzureAppServiceBackupItem[]> GetTenantAppServiceBackupsAsync(int itemId, string resourceGroupName, string siteName)
        {
            return await Task.Run(() => _base.GetTenantAppServiceBackups(itemId, resourceGroupName, siteName));
        }
        #endregion

        #region Azure Resources

        /// <summary>
        /// Returns the full resource list in a single array; the page variant below returns one
        /// window of it.
        /// </summary>
        public async Task<AzureResource[]> GetTenantAzureResourcesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantAzureResources(itemId));
        }

        /// <summary>
        /// pageSize and pageIndex are plain ints forwarded without range checks, so a negative
        /// index or a zero size reaches _base as given.
        /// </summary>
        public async Task<AzureResourcesPage> GetTenantAzureResourcesPageAsync(int itemId, int pageSize, int pageIndex)
        {
            return await Task.Run(() => _base.GetTenantAzureResourcesPage(itemId, pageSize, pageIndex));
        }

        public async Task<AzureOMSWorkspace[]> GetAzureWorkspacesSimplifyAsync(int itemId)
        {
            return await Task.Run(() => _base.GetAzureWorkspacesSimplify(itemId));
        }

        /// <summary>
        /// orgItemId and subcriptionId are forwarded in the same order. This call adds a
        /// subscription identifier to what the sibling call above takes.
        /// </summary>
        public async Task<AzureOMSWorkspace[]> GetAzureWorkspacesBySubscriptionSimplifyAsync(int orgItemId, string subcriptionId)
        {
            return await Task.Run(() => _base.GetAzureWorkspacesBySubscriptionSimplify(orgItemId, subcriptionId));
        }
        #endregion

        /// <summary>
        /// Sits outside every region but works like the rest: it awaits Task.Run over the
        /// same-named _base method and returns its SystemPreferredMfaPolicy as given.
        /// </summary>
        public async Task<SystemPreferredMfaPolicy> GetSystemPreferredMfaPolicyAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSystemPreferredMfaPolicy(itemId));
        }
    }
}
