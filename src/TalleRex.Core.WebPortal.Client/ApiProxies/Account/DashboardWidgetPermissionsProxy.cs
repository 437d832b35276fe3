/*
 * Implements IDashboardWidgetPermissionsController for client code by handing every call to the
 * Post helper inherited from ProxyBase, which receives the injected IHttpClientFactory and
 * NavigationManager. Each operation comes as a pair of overloads that post the same route,
 * "Account/DashboardWidgetPermissions/" followed by the method name, with the same body. The short
 * form passes null for the cancellation token and timeout, and the long form forwards the caller's
 * values.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

public class DashboardWidgetPermissionsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IDashboardWidgetPermissionsController>(httpClientFactory, navigationManager),
        IDashboardWidgetPermissionsController
{
    /// <summary>
    /// A call with no arguments binds to this overload rather than the next one, because C# prefers
    /// the candidate that needs no optional parameters filled in. The body is an empty anonymous
    /// object because there is nothing to send.
    /// </summary>
    public async Task<DashboardWidgetPermissions> GetUserDashboardWidgetPermissions() => await Post<DashboardWidgetPermissions>("Account/DashboardWidgetPermissions/GetUserDashboardWidgetPermissions", new { }, null, null);
    public async Task<DashboardWidgetPermissions> GetUserDashboardWidgetPermissions(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<DashboardWidgetPermissions>("Account/DashboardWidgetPermissions/GetUserDashboardWidgetPermissions", new { }, cancellationToken, timeout);
    /// <summary>
    /// widgetName is passed to Post as the entire body rather than wrapped in an object.
    /// HasDashboardWidgetPermission("x") also binds here, by the same overload rule.
    /// </summary>
    public async Task<bool> HasDashboardWidgetPermission(string widgetName) => await Post<bool>("Account/DashboardWidgetPermissions/HasDashboardWidgetPermission", widgetName, null, null);
    public async Task<bool> HasDashboardWidgetPermission(string widgetName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<bool>("Account/DashboardWidgetPermissions/HasDashboardWidgetPermission", widgetName, cancellationToken, timeout);
    /// <summary>
    /// The body is the same bare string as in HasDashboardWidgetPermission, so the two checks
    /// differ only in their route, not their payload.
    /// </summary>
    public async Task<bool> HasAllEmployeesPermission(string widgetName) => await Post<bool>("Account/DashboardWidgetPermissions/HasAllEmployeesPermission", widgetName, null, null);
    public async Task<bool> HasAllEmployeesPermission(string widgetName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<bool>("Account/DashboardWidgetPermissions/HasAllEmployeesPermission", widgetName, cancellationToken, timeout);
    /// <summary>
    /// Both map methods send an empty body and differ only in route, returning a dictionary keyed
    /// by string.
    /// </summary>
    public async Task<Dictionary<string, bool>> GetWidgetVisibilityMap() => await Post<Dictionary<string, bool>>("Account/DashboardWidgetPermissions/GetWidgetVisibilityMap", new { }, null, null);
    public async Task<Dictionary<string, bool>> GetWidgetVisibilityMap(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<Dictionary<string, bool>>("Account/DashboardWidgetPermissions/GetWidgetVisibilityMap", new { }, cancellationToken, timeout);
    public async Task<Dictionary<string, bool>> GetAllEmployeesMap() => await Post<Dictionary<string, bool>>("Account/DashboardWidgetPermissions/GetAllEmployeesMap", new { }, null, null);
    public async Task<Dictionary<string, bool>> GetAllEmployeesMap(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<Dictionary<string, bool>>("Account/DashboardWidgetPermissions/GetAllEmployeesMap", new { }, cancellationToken, timeout);
}
