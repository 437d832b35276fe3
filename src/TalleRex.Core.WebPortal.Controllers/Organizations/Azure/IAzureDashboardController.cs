namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Azure;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Shared.File;

    /// <summary>
    /// Actions of the WebPortal server's AzureDashboardController, called by the client through its proxy.
    /// </summary>
    public interface IAzureDashboardController
    {
        Task<AzureResourcesDataChartUi> GetAzureCostByResourcesData(int orgItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string subscriptions);

        Task<FileInfoForDownload> GetConsumptionReportForDownload(int packageId, int orgItemId, DateTime workDate);

        Task<int> GenerateConsumptionReport(int orgItemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo);

        Task<DateTime?> GetAzureUtilizationLastTimeRecords(int orgItemId);

        Task<BurnRateDataUi> GetAzureBurnRateData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string subscriptions);

        Task<PerDayStackDataUi> GetAzurePerDayPerResourceData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string subscriptions);

        Task<PerDayStackDataUi> GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay);

        Task<ConsumedReportItemUi[]> GetAzureConsumedReports(int orgItemId, string date, bool isAdmin);

        Task<OrgUi[]> GetAllHostedOrganizations(int packageId, bool includeOrgWithEmptySettings);

        Task<OrganizationUi[]> GetCloudFolderOrganizations(int userId);
    }
}
