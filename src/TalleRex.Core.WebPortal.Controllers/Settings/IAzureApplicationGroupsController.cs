namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's AzureApplicationGroupsController, called by the client through its proxy.
    /// </summary>
    public interface IAzureApplicationGroupsController
    {
        Task<TablePagedDataUi<AzureApplicationGroupUi>> GetApplicationGroupsPaged(TableSearchPagedFilter filter);

        Task<AzureApplicationGroupUi> GetApplicationGroup(int id);

        Task<int> CreateApplicationGroup(AzureApplicationGroupUi group, List<int> applicationIds);

        Task UpdateApplicationGroup(AzureApplicationGroupUi group, List<int> applicationIds);

        Task DeleteApplicationGroup(int id);

        Task<TablePagedDataUi<AzureApplicationCatalogUi>> GetApplicationCatalogPaged(AzureApplicationCatalogPagedFilter filter);

        Task SetApplicationRiskLevel(int applicationId, RiskLevelUi riskLevel);

        Task<List<AzureApplicationCustomerUi>> GetApplicationCustomers(int applicationId);

        Task<List<AzureApplicationGroupUi>> GetAllApplicationGroups();

        Task SetApplicationGroups(int applicationId, List<int> groupIds);

        Task<AzureAppDashboardUi> GetAppDashboard();

        Task<byte[]> GetAzureAppsReportFile();
    }
}
