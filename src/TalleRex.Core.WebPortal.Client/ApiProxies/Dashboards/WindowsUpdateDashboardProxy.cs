/*
 * Exposes the Windows Update dashboard endpoints to the client through the same interface as the
 * server controller, mapping each method to a Post against a
 * "Dashboards/WindowsUpdateDashboard/..." route. Each endpoint has a plain form and a form that
 * also forwards an optional cancellation token and timeout. Request objects and the thresholds
 * model are passed to Post unchanged, and the class keeps no state of its own.
 */
using System.Threading;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Dashboards;

public class WindowsUpdateDashboardProxy : ProxyBase<IWindowsUpdateDashboardController>, IWindowsUpdateDashboardController
{
    /// <summary>
    /// The factory and NavigationManager go straight to the base constructor, and nothing is kept
    /// here.
    /// </summary>
    public WindowsUpdateDashboardProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }
    
    /// <summary>
    /// userId is posted as the bare body value, with no wrapping object.
    /// </summary>
    public async Task<WudOrgUi[]> GetOrgsWithAgentDevices(int userId) =>
      await Post<WudOrgUi[]>("Dashboards/WindowsUpdateDashboard/GetOrgsWithAgentDevices", userId);
    public async Task<WudOrgUi[]> GetOrgsWithAgentDevices(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
      await Post<WudOrgUi[]>("Dashboards/WindowsUpdateDashboard/GetOrgsWithAgentDevices", userId, cancellationToken, timeout);

    /// <summary>
    /// The whole request object is the payload, so every input for this call sits inside
    /// WudAggregatesRequest rather than in the method signature.
    /// </summary>
    public async Task<WudAggregatesUi> GetUpdateAggregates(WudAggregatesRequest request) =>
      await Post<WudAggregatesUi>("Dashboards/WindowsUpdateDashboard/GetUpdateAggregates", request);
    public async Task<WudAggregatesUi> GetUpdateAggregates(WudAggregatesRequest request, CancellationToken? cancellationToken, TimeSpan? timeout) =>
      await Post<WudAggregatesUi>("Dashboards/WindowsUpdateDashboard/GetUpdateAggregates", request, cancellationToken, timeout);

    /// <summary>
    /// As with the aggregates call, all inputs, including any paging values, travel inside
    /// WudDevicesPagedRequest.
    /// </summary>
    public async Task<TablePagedDataUi<WudDeviceUi>> GetDevicesForOrgPaged(WudDevicesPagedRequest request) =>
      await Post<TablePagedDataUi<WudDeviceUi>>("Dashboards/WindowsUpdateDashboard/GetDevicesForOrgPaged", request);
    public async Task<TablePagedDataUi<WudDeviceUi>> GetDevicesForOrgPaged(WudDevicesPagedRequest request, CancellationToken? cancellationToken, TimeSpan? timeout) =>
      await Post<TablePagedDataUi<WudDeviceUi>>("Dashboards/WindowsUpdateDashboard/GetDevicesForOrgPaged", request, cancellationToken, timeout);

    /// <summary>
    /// There is no argument to send, so an empty anonymous object fills the payload slot of Post.
    /// </summary>
    public async Task<WudQualityThresholdsUi> GetQualityThresholds() =>
      await Post<WudQualityThresholdsUi>("Dashboards/WindowsUpdateDashboard/GetQualityThresholds", new {});
    public async Task<WudQualityThresholdsUi> GetQualityThresholds(CancellationToken? cancellationToken, TimeSpan? timeout) =>
      await Post<WudQualityThresholdsUi>("Dashboards/WindowsUpdateDashboard/GetQualityThresholds", new {}, cancellationToken, timeout);

    /// <summary>
    /// This call shares WudQualityThresholdsUi with GetQualityThresholds, so a fetched value can be
    /// edited and posted back as it is.
    /// </summary>
    public async Task SaveQualityThresholds(WudQualityThresholdsUi thresholds) =>
      await Post("Dashboards/WindowsUpdateDashboard/SaveQualityThresholds", thresholds);
    public async Task SaveQualityThresholds(WudQualityThresholdsUi thresholds, CancellationToken? cancellationToken, TimeSpan? timeout) =>
      await Post("Dashboards/WindowsUpdateDashboard/SaveQualityThresholds", thresholds, cancellationToken, timeout);
}
