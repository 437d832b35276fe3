using System;
using System.Linq;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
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
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using global::System.Data;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Core.Server.Client;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The tenant's Azure resources and Microsoft 365 usage reports, read from the organization's tenant through the
/// provider of its space: the panel keeps none of them, so each read goes to the cloud.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    public AzureStorageAccountsItem[] GetTenantStorageAccounts(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetStorageAccounts(t.Settings);
    }

    public AzureStorageContainerItem[] GetTenantStorageContainers(int itemId, string resourceGroupName, string accountName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetStorageContainers(t.Settings, resourceGroupName, accountName);
    }

    public AzureStorageDataProtection GetTenantStorageDataProtection(int itemId, string resourceGroupName, string accountName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetStorageDataProtection(t.Settings, resourceGroupName, accountName);
    }

    public AzureCostQueryResult GetTenantAzureCosts(int itemId, DateTime from, DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureCosts(t.Settings, from, to, groupDimension, groupTagKey, daily, amortized);
    }

    public AzureMetricQueryResult GetTenantAzureResourceMetrics(int itemId, string resourceId, string metricNames, string aggregation, DateTime from, DateTime to, string interval, string filter, int top, string orderBy)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureResourceMetrics(t.Settings, resourceId, metricNames, aggregation, from, to, interval, filter, top, orderBy);
    }

    public AzureStorageTierUsage GetTenantStorageTierUsage(int itemId, string resourceGroupName, string accountName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetStorageTierUsage(t.Settings, resourceGroupName, accountName);
    }

    public AzureReservationRecommendationItem[] GetTenantReservationRecommendations(int itemId, string lookBackPeriod)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetReservationRecommendations(t.Settings, lookBackPeriod);
    }

    public AzureReservationItem[] GetPartnerReservations(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetPartnerReservations(t.Settings);
    }

    public AzureReservationUtilizationItem[] GetPartnerReservationUtilization(int itemId, string reservationOrderId, string reservationId, bool daily, DateTime from, DateTime to)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetPartnerReservationUtilization(t.Settings, reservationOrderId, reservationId, daily, from, to);
    }

    public AzureSqlServerItem[] GetTenantSqlServers(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSqlServers(t.Settings);
    }

    public AzureSqlFirewallRuleItem[] GetTenantSqlServerFirewallRules(int itemId, string resourceGroupName, string serverName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSqlServerFirewallRules(t.Settings, resourceGroupName, serverName);
    }

    public AzureDefenderPlanItem[] GetTenantDefenderPlans(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDefenderPlans(t.Settings);
    }

    public AzureDefenderSecureScore GetTenantDefenderSecureScore(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDefenderSecureScore(t.Settings);
    }

    public AzureDefenderSecurityContactItem[] GetTenantDefenderSecurityContacts(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDefenderSecurityContacts(t.Settings);
    }

    public AzureMySqlServerItem[] GetTenantMySqlFlexibleServers(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetMySqlFlexibleServers(t.Settings);
    }

    public AzureDbFirewallRuleItem[] GetTenantMySqlFlexibleServerFirewallRules(int itemId, string resourceGroupName, string serverName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetMySqlFlexibleServerFirewallRules(t.Settings, resourceGroupName, serverName);
    }

    public AzurePostgreSqlServerItem[] GetTenantPostgreSqlFlexibleServers(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetPostgreSqlFlexibleServers(t.Settings);
    }

    public AzureDbFirewallRuleItem[] GetTenantPostgreSqlFlexibleServerFirewallRules(int itemId, string resourceGroupName, string serverName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetPostgreSqlFlexibleServerFirewallRules(t.Settings, resourceGroupName, serverName);
    }

    public AzureCosmosDbAccountItem[] GetTenantCosmosDbAccounts(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCosmosDbAccounts(t.Settings);
    }

    public AzureSqlDatabaseSecurityItem[] GetTenantSqlDatabaseSecurity(int itemId, string resourceGroupName, string serverName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSqlDatabaseSecurity(t.Settings, resourceGroupName, serverName);
    }

    public AzureSqlDatabaseBackupPolicy[] GetTenantSqlDatabaseBackupPolicies(int itemId, string resourceGroupName, string serverName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSqlDatabaseBackupPolicies(t.Settings, resourceGroupName, serverName);
    }

    public AzureSqlServerAuditingSettings GetTenantSqlServerAuditingSettings(int itemId, string resourceGroupName, string serverName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSqlServerAuditingSettings(t.Settings, resourceGroupName, serverName);
    }

    public AzureActivityLogEvent[] GetTenantActivityLog(int itemId, DateTime fromUtc, DateTime toUtc)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetActivityLog(t.Settings, fromUtc, toUtc);
    }

    public AzureRecoveryServicesVaultItem[] GetTenantRecoveryServicesVaults(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetRecoveryServicesVaults(t.Settings);
    }

    public AzureRecoveryServicesVaultConfig GetTenantRecoveryServicesVaultBackupConfig(int itemId, string resourceGroupName, string vaultName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetRecoveryServicesVaultBackupConfig(t.Settings, resourceGroupName, vaultName);
    }

    public AzureBackupJobItem[] GetTenantRecoveryServicesBackupJobs(int itemId, string resourceGroupName, string vaultName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetRecoveryServicesBackupJobs(t.Settings, resourceGroupName, vaultName);
    }

    public AzureBackupVaultItem[] GetTenantBackupVaults(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetBackupVaults(t.Settings);
    }

    public AzureBackupVaultConfig GetTenantBackupVaultConfig(int itemId, string resourceGroupName, string vaultName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetBackupVaultConfig(t.Settings, resourceGroupName, vaultName);
    }

    public AzureResourceLockItem[] GetTenantResourceLocks(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetResourceLocks(t.Settings);
    }

    public AzureNetworkSecurityGroupItem[] GetTenantNetworkSecurityGroups(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetNetworkSecurityGroups(t.Settings);
    }

    public AzurePublicIpAddressItem[] GetTenantPublicIpAddresses(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetPublicIpAddresses(t.Settings);
    }

    public AzureNetworkInterfaceItem[] GetTenantNetworkInterfaces(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetNetworkInterfaces(t.Settings);
    }

    public AzureApplicationGatewayItem[] GetTenantApplicationGateways(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetApplicationGateways(t.Settings);
    }

    public AzureVpnGatewayItem[] GetTenantVpnGateways(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetVpnGateways(t.Settings);
    }

    public AzureBastionHostItem[] GetTenantBastionHosts(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetBastionHosts(t.Settings);
    }

    public AzureDnsZoneItem[] GetTenantDnsZones(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDnsZones(t.Settings);
    }

    public AzureDnsRecordSetItem[] GetTenantDnsZoneRecordSets(int itemId, string resourceGroupName, string zoneName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDnsZoneRecordSets(t.Settings, resourceGroupName, zoneName);
    }

    public AzureVirtualMachineItem[] GetTenantVirtualMachines(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetVirtualMachines(t.Settings);
    }

    public AzureVmExtensionItem[] GetTenantVirtualMachineExtensions(int itemId, string resourceGroupName, string vmName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetVirtualMachineExtensions(t.Settings, resourceGroupName, vmName);
    }

    public AzureManagedDiskItem[] GetTenantManagedDisks(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetManagedDisks(t.Settings);
    }

    public AzureLogAnalyticsTableItem[] GetTenantLogAnalyticsWorkspaceTables(int itemId, string resourceGroupName, string workspaceName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetLogAnalyticsWorkspaceTables(t.Settings, resourceGroupName, workspaceName);
    }

    public AzureDataCollectionEndpointItem[] GetTenantDataCollectionEndpoints(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDataCollectionEndpoints(t.Settings);
    }

    public DataCollectionRuleAssociationModel[] GetTenantDataCollectionRuleAssociations(int itemId, string resourceGroupName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDataCollectionRuleAssociationsRead(t.Settings, resourceGroupName);
    }

    public CopilotUsageUserDetailItem[] GetTenantCopilotUsageUserDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCopilotUsageUserDetail(t.Settings, period);
    }

    public string GetTenantOffice365ActiveUserDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetOffice365ActiveUserDetailCsv(t.Settings, period);
    }

    public string GetTenantEmailActivityUserDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetEmailActivityUserDetailCsv(t.Settings, period);
    }

    public string GetTenantTeamsUserActivityUserDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetTeamsUserActivityUserDetailCsv(t.Settings, period);
    }

    public string GetTenantOneDriveActivityUserDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetOneDriveActivityUserDetailCsv(t.Settings, period);
    }

    public string GetTenantSharePointActivityUserDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSharePointActivityUserDetailCsv(t.Settings, period);
    }

    public string GetTenantOffice365ServicesUserCounts(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetOffice365ServicesUserCountsCsv(t.Settings, period);
    }

    public string GetTenantMailboxUsageDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetMailboxUsageDetailCsv(t.Settings, period);
    }

    public bool GetTenantReportNamesConcealed(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetReportNamesConcealed(t.Settings);
    }

    public string GetTenantCopilotUserCountSummary(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCopilotUserCountSummary(t.Settings, period);
    }

    public string GetTenantCopilotUserCountTrend(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCopilotUserCountTrend(t.Settings, period);
    }

    public OAuth2PermissionGrantReportItem[] GetTenantOAuth2PermissionGrants(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetOAuth2PermissionGrantsReport(t.Settings);
    }

    public OAuth2PermissionGrantsPage GetTenantOAuth2PermissionGrantsPage(int itemId, int pageSize, string pageToken)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetOAuth2PermissionGrantsReportPage(t.Settings, pageSize, pageToken);
    }

    public AzureCognitiveServicesAccountItem[] GetTenantCognitiveServicesAccounts(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCognitiveServicesAccounts(t.Settings);
    }

    public AzureCognitiveServicesDeploymentItem[] GetTenantCognitiveServicesDeployments(int itemId, string resourceGroupName, string accountName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCognitiveServicesDeployments(t.Settings, resourceGroupName, accountName);
    }

    public AzureMachineLearningWorkspaceItem[] GetTenantMachineLearningWorkspaces(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetMachineLearningWorkspaces(t.Settings);
    }

    public string GetTenantSharePointSiteUsageDetail(int itemId, string period)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSharePointSiteUsageDetailCsv(t.Settings, period);
    }

    public SharePointTenantSettingsModel GetTenantSharePointTenantSettings(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetSharePointTenantSettings(t.Settings);
    }

    public AzureKeyVaultItem[] GetTenantKeyVaults(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetKeyVaults(t.Settings);
    }

    public AzureKeyVaultObjectItem[] GetTenantKeyVaultSecretsMetadata(int itemId, string resourceGroupName, string vaultName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetKeyVaultSecretsMetadata(t.Settings, resourceGroupName, vaultName);
    }

    public AzureKeyVaultObjectItem[] GetTenantKeyVaultKeysMetadata(int itemId, string resourceGroupName, string vaultName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetKeyVaultKeysMetadata(t.Settings, resourceGroupName, vaultName);
    }

    public AzureAppServiceCertificateItem[] GetTenantAppServiceCertificates(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAppServiceCertificates(t.Settings);
    }

    public AzureAppServiceItem[] GetTenantAppServices(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAppServices(t.Settings);
    }

    public AzureAppServiceBackupItem[] GetTenantAppServiceBackups(int itemId, string resourceGroupName, string siteName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAppServiceBackups(t.Settings, resourceGroupName, siteName);
    }

    public AzureResource[] GetTenantAzureResources(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureResources(t.Settings);
    }

    public AzureResourcesPage GetTenantAzureResourcesPage(int itemId, int pageSize, int pageIndex)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureResourcesPage(t.Settings, pageSize, pageIndex);
    }
}
