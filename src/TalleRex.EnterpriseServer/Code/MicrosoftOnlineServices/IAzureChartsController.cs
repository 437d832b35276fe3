using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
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
using System.Collections.Generic;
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

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Azure consumption figures: burn rate, costs, per-day usage and consumption reports. Its members come with the callers that use them.
/// </summary>
public interface IAzureChartsController
{
    TalleRex.EnterpriseServer.Base.Azure.BurnRateData GetAzureBurnRateData(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions);
    TalleRex.EnterpriseServer.Base.ResourcesChart.AzureResourcesDataChart GetAzureCostByResourcesData(int organizationItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions);
    void SetMinAzureBillingDate(int packageId, global::System.DateTime minAzureBillingDate);
    void GenerateConsumptionReportFile(int itemId, int packageId, string directory, string file, int billingYear, int billingMonth, bool isAdminFormat);
    byte[] GenerateConsumptionReportData(int itemId, int packageId, int billingYear, int billingMonth, bool isAdminFormat);
    byte[] GenerateAggregatedConsumptionReportData(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo);
    int RunGenerateAggregatedConsumptionReportDataTask(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo, TalleRex.EnterpriseServer.Base.Users.UserInfo userForNotification);
    TalleRex.EnterpriseServer.Base.Azure.PerDayStackData GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay);
    TalleRex.EnterpriseServer.Base.Azure.PerDayStackData GetAzurePerDayPerResourceData(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string[] subscriptions);
    TalleRex.EnterpriseServer.Base.Azure.ConsumedReport GetAzureConsumedReport(int billingYear, int billingMonth, int organizationItemId);
    global::System.DateTime? GetAzureUtilizationRecordsLastTime(int itemId);

    /// <summary>Keeps the Azure plans' utilization records of the billing period from Partner Center under their organizations; gives how many.</summary>
    int UpdateAzurePlanUtilizationRecords(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.AzurePlanInvoicePeriod period, string currency);
}
