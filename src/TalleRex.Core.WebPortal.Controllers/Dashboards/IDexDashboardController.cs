namespace TalleRex.Core.WebPortal.Controllers.Dashboards
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard;

    /// <summary>
    /// Actions of the WebPortal server's DexDashboardController, called by the client through its proxy.
    /// </summary>
    public interface IDexDashboardController
    {
        Task<DexOrgUi[]> GetOrgsWithDexDevices(int userId);

        Task<DexAggregatesUi> GetDexAggregates(DexAggregatesRequest request);

        Task<TablePagedDataUi<DexDeviceUi>> GetDexDevicesPaged(DexDevicesPagedRequest request);
    }
}
