/*
 * Exposes the signed-in user's dashboard widget permissions through POST endpoints. Each action
 * first resolves the current user through AuthorizedUser. It then passes that user and the
 * injected PeerRoleService to DashboardWidgetPermissionHelper, which computes the answer. The two
 * map endpoints fetch the full permission object once and reshape selected flags into string-keyed
 * dictionaries, so a client can look a widget up by key instead of by property.
 */
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

/// <summary>
/// Every action requires an authenticated caller, and the route template yields paths such as
/// api/Account/DashboardWidgetPermissions/GetWidgetVisibilityMap.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Account/[controller]/[action]")]
public class DashboardWidgetPermissionsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
    PeerRoleService peerRoleService) : ControllerBaseExt(proxies, authorizedUser), WebPortal.Controllers.Account.IDashboardWidgetPermissionsController {
    /// <summary>
    /// Kept so each action can hand it to the helper, since the base class receives only the
    /// proxies and the user provider.
    /// </summary>
    private readonly PeerRoleService _peerRoleService = peerRoleService;

    [HttpPost]
    public async Task<DashboardWidgetPermissions> GetUserDashboardWidgetPermissions() {
        var user = await AuthorizedUser.GetUser();
        return await DashboardWidgetPermissionHelper.GetUserWidgetPermissions(_peerRoleService, user);
    }

    [HttpPost]
    public async Task<bool> HasDashboardWidgetPermission(string widgetName) {
        var user = await AuthorizedUser.GetUser();
        return await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(_peerRoleService, user, widgetName);
    }

    [HttpPost]
    public async Task<bool> HasAllEmployeesPermission(string widgetName) {
        var user = await AuthorizedUser.GetUser();
        return await DashboardWidgetPermissionHelper.HasAllEmployeesPermission(_peerRoleService, user, widgetName);
    }

    [HttpPost]
    public async Task<Dictionary<string, bool>> GetWidgetVisibilityMap() {
        var user = await AuthorizedUser.GetUser();
        var perms = await DashboardWidgetPermissionHelper.GetUserWidgetPermissions(_peerRoleService, user);

        // Keys are camelCase forms of the permission property names, and clients must use these
        // exact strings. A new permission property reaches this map only if a key is added here.
        return new Dictionary<string, bool> {
            ["employees"] = perms.Employees,
            ["employeesTimecard"] = perms.EmployeesTimecard,
            ["sla"] = perms.SLA,
            ["smileBackCSATScore"] = perms.SmileBackCSATScore,
            ["tickets"] = perms.Tickets,
            ["topCustomersByTickets"] = perms.TopCustomersByTickets,
            ["topTicketsByType"] = perms.TopTicketsByType,
            ["documentation"] = perms.Documentation,
            ["serviceWatch"] = perms.ServiceWatch
        };
    }

    [HttpPost]
    public async Task<Dictionary<string, bool>> GetAllEmployeesMap() {
        var user = await AuthorizedUser.GetUser();
        var perms = await DashboardWidgetPermissionHelper.GetUserWidgetPermissions(_peerRoleService, user);

        // Only the SLA and Tickets flags are exposed here, so the map holds just those two keys,
        // and any other widget name has no entry.
        return new Dictionary<string, bool>() {
            ["sla"] = perms.SLAAllEmployees,
            ["tickets"] = perms.TicketsAllEmployees
        };
    }
}
