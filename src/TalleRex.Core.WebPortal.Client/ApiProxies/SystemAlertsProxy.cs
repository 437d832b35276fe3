/*
 * Forwards the single ISystemAlertsController call to "SystemAlerts/GetSystemAlerts" through
 * ProxyBase.Post with an empty anonymous object as payload. It does so once without and once with
 * a cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

public class SystemAlertsProxy : ProxyBase<ISystemAlertsController>, ISystemAlertsController
{
    #region ISystemAlertsController Impl

    /// <summary>
    /// Passes both injected dependencies straight to ProxyBase, and the proxy holds no state
    /// itself.
    /// </summary>
    public SystemAlertsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }

    /// <inheritdoc />
    public async Task<SystemAlertsResponse> GetSystemAlerts() => await Post<SystemAlertsResponse>("SystemAlerts/GetSystemAlerts", new { });

    /// <inheritdoc />
    public async Task<SystemAlertsResponse> GetSystemAlerts(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<SystemAlertsResponse>("SystemAlerts/GetSystemAlerts", new { }, cancellationToken, timeout);

    #endregion ISystemAlertsController Impl
}
