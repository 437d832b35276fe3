namespace TalleRex.Core.WebPortal.Controllers.Dashboards
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

    /// <summary>
    /// Actions of the WebPortal server's WindowsUpdateDashboardController, called by the client through its proxy.
    /// </summary>
    public interface IWindowsUpdateDashboardController
    {
        Task<WudOrgUi[]> GetOrgsWithAgentDevices(int userId);

        Task<WudAggregatesUi> GetUpdateAggregates(WudAggregatesRequest request);

        Task<TablePagedDataUi<WudDeviceUi>> GetDevicesForOrgPaged(WudDevicesPagedRequest request);

        Task<WudQualityThresholdsUi> GetQualityThresholds();

        Task SaveQualityThresholds(WudQualityThresholdsUi thresholds);
    }
}
