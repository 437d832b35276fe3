using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Helper class for dashboard widget permissions.
/// </summary>
public static class DashboardWidgetPermissionHelper
{
	/// <summary>
	/// Checks if the user has permission to view a specific dashboard widget.
	/// The widgetName parameter uses lowercase text (e.g., "employees", "tickets", "smilebackcsatscore").
	/// </summary>
	/// <param name="peerRoleService">The peer role service.</param>
	/// <param name="user">The user to check.</param>
	/// <param name="widgetName">The name of the widget (lowercase).</param>
	/// <returns>True if the user has permission, false otherwise.</returns>
	public static async Task<bool> HasDashboardWidgetPermission(PeerRoleService peerRoleService, UserInfo user, string widgetName)
	{
		// A null user is denied before any permission lookup.
		if (user == null)
		{
			return false;
		}

		// The lookup lowercases with the invariant culture, so "SLA" and "sla" resolve alike. A
		// null widgetName throws here rather than being denied.
		var permission = GetWidgetPermission(widgetName);
		// An unknown name does not mean open access; it falls back to the system-role check.
		if (permission == null)
		{
			// If no specific permission is defined for this widget, allow access only for system accounts.
			return await peerRoleService.HasSystemRole(user);
		}

		// Only the View access level is checked, never edit or other levels.
		return await peerRoleService.HasPerm(user, permission.Value, RoleAccessTypeUi.View);
	}

	/// <summary>
	/// Checks if the user has permission to view all employees for a specific dashboard widget.
	/// This is a separate permission check from the widget view permission.
	/// The widgetName parameter uses lowercase text (e.g., "sla", "tickets").
	/// </summary>
	/// <param name="peerRoleService">The peer role service.</param>
	/// <param name="user">The user to check.</param>
	/// <param name="widgetName">The name of the widget (lowercase).</param>
	/// <returns>True if the user has permission to view all employees, false otherwise.</returns>
	public static async Task<bool> HasAllEmployeesPermission(PeerRoleService peerRoleService, UserInfo user, string widgetName)
	{
		if (user == null)
		{
			return false;
		}

		// Only "sla" and "tickets" have a dedicated all-employees permission. Every other name
		// goes to the system-role check below.
		var permission = GetAllEmployeesPermission(widgetName);
		if (permission == null)
		{
			// If no specific all-employees permission is defined for this widget, allow access only for system accounts.
			return await peerRoleService.HasSystemRole(user);
		}

		return await peerRoleService.HasPerm(user, permission.Value, RoleAccessTypeUi.View);
	}

	/// <summary>
	/// Gets the dashboard widget permissions for a user.
	/// </summary>
	/// <param name="peerRoleService">The peer role service.</param>
	/// <param name="user">The user to get permissions for.</param>
	/// <returns>The dashboard widget permissions.</returns>
	public static async Task<DashboardWidgetPermissions> GetUserWidgetPermissions(PeerRoleService peerRoleService, UserInfo user)
	{
		// A null user gets a fresh object with every flag left at its default value.
		var permissions = new DashboardWidgetPermissions();
		if (user == null)
		{
			return permissions;
		}

		// The checks are awaited one after another, making twelve calls in sequence. A new widget
		// needs a flag here and, to be checkable by name, a case in GetWidgetPermission.
		permissions.Employees = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_Employees_View, RoleAccessTypeUi.View);
		permissions.EmployeesTimecard = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_Employees_Timecard_View, RoleAccessTypeUi.View);
		permissions.SLA = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_SLA_View, RoleAccessTypeUi.View);
		permissions.SLAAllEmployees = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_SLA_ViewAllEmployees, RoleAccessTypeUi.View);
		permissions.SmileBackCSATScore = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_SmileBackCSAT_Score_View, RoleAccessTypeUi.View);
		permissions.Tickets = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_Tickets_View, RoleAccessTypeUi.View);
		permissions.TicketsAllEmployees = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_Tickets_ViewAllEmployees, RoleAccessTypeUi.View);
		permissions.TopCustomersByTickets = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_TopCustomersByTickets_View, RoleAccessTypeUi.View);
		permissions.TopTicketsByType = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_TopTicketsByType_View, RoleAccessTypeUi.View);
		permissions.Documentation = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_Documentation_View, RoleAccessTypeUi.View);
		permissions.SentimentGrading = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_SentimentGrading_View, RoleAccessTypeUi.View);
		permissions.ServiceWatch = await peerRoleService.HasPerm(user, PeerPerm.Documentation_Dashboard_Widgets_ServiceWatch_View, RoleAccessTypeUi.View);

		return permissions;
	}

	/// <summary>
	/// Gets the permission required to view a specific dashboard widget.
	/// </summary>
	/// <param name="widgetName">The name of the widget (lowercase).</param>
	/// <returns>The required permission, or null if no permission is required.</returns>
	private static PeerPerm? GetWidgetPermission(string widgetName)
	{
		// The names here must stay in step with the flags set in GetUserWidgetPermissions. A name
		// not listed returns null, which callers treat as system accounts only.
		return widgetName.ToLowerInvariant() switch
		{
			"employees" => PeerPerm.Documentation_Dashboard_Widgets_Employees_View,
			"employeestimecard" => PeerPerm.Documentation_Dashboard_Widgets_Employees_Timecard_View,
			"sla" => PeerPerm.Documentation_Dashboard_Widgets_SLA_View,
			"smilebackcsatscore" => PeerPerm.Documentation_Dashboard_Widgets_SmileBackCSAT_Score_View,
			"tickets" => PeerPerm.Documentation_Dashboard_Widgets_Tickets_View,
			"topcustomersbytickets" => PeerPerm.Documentation_Dashboard_Widgets_TopCustomersByTickets_View,
			"topticketsbytype" => PeerPerm.Documentation_Dashboard_Widgets_TopTicketsByType_View,
			"documentation" => PeerPerm.Documentation_Dashboard_Widgets_Documentation_View,
			"sentimentgrading" => PeerPerm.Documentation_Dashboard_Widgets_SentimentGrading_View,
			"servicewatch" => PeerPerm.Documentation_Dashboard_Widgets_ServiceWatch_View,
			_ => null
		};
	}

	/// <summary>
	/// Gets the permission required to view all employees for a specific dashboard widget.
	/// </summary>
	/// <param name="widgetName">The name of the widget (lowercase).</param>
	/// <returns>The required permission, or null if no permission is required.</returns>
	private static PeerPerm? GetAllEmployeesPermission(string widgetName)
	{
		// Returning null sends the caller to the system-role check, so list a widget here to grant
		// its all-employees view by permission.
		return widgetName.ToLowerInvariant() switch
		{
			"sla" => PeerPerm.Documentation_Dashboard_Widgets_SLA_ViewAllEmployees,
			"tickets" => PeerPerm.Documentation_Dashboard_Widgets_Tickets_ViewAllEmployees,
			_ => null
		};
	}
}
