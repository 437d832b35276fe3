using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Dashboard widgets: a named widget needs its own view permission, a widget with no permission
/// of its own (and the all-employees view of any widget but SLA and tickets) needs a system role.
/// </summary>
public class DashboardWidgetPermissionHelperTests
{
	[Fact]
	public async Task A_widget_is_granted_by_its_own_permission_and_an_unlisted_one_by_a_system_role()
	{
		// The signed-in admin peer's role 5 grants the SLA widget, its all-employees view and the employees widget;
		// role 6 grants nothing but is a system role. Both are read from the cache, as PeerRoleService keeps them.
		var cache = new MemoryCache(new MemoryCacheOptions());
		cache.Set("CachedPeerModules_5", new[]
		{
			new PeerRoleModule { PeerRoleId = 5, Page = "DOCUMENTATION_DASHBOARD_WIDGETS", Control = "SLA_VIEW", AccessType = 1 },
			new PeerRoleModule { PeerRoleId = 5, Page = "DOCUMENTATION_DASHBOARD_WIDGETS", Control = "SLA_VIEW_ALL_EMPLOYEES", AccessType = 1 },
			new PeerRoleModule { PeerRoleId = 5, Page = "DOCUMENTATION_DASHBOARD_WIDGETS", Control = "EMPLOYEES_VIEW", AccessType = 1 },
		});
		cache.Set("CachedPeerModules_6", Array.Empty<PeerRoleModule>());
		cache.Set("CachedSystemPeerRoles", new[] { new PeerRoleTiny { Id = 6 } });
		var http = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity([new Claim("userid", "7"), new Claim("accounttype", "1")], "Cookies")) };
		var peerRoles = new PeerRoleService(null, cache, null, null, new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = http }, null));
		var granted = new UserInfo { UserId = 7, IsPeer = true, PeerRoleId = 5, Role = UserRole.Administrator };
		var systemRole = new UserInfo { UserId = 7, IsPeer = true, PeerRoleId = 6, Role = UserRole.Administrator };

		// Named widgets: by their own permission, whatever the case of the name.
		Assert.True(await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(peerRoles, granted, "SLA"));
		Assert.False(await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(peerRoles, granted, "tickets"));
		Assert.False(await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(peerRoles, systemRole, "sla"));

		// A widget with no permission of its own: system roles only.
		Assert.False(await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(peerRoles, granted, "weather"));
		Assert.True(await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(peerRoles, systemRole, "weather"));

		// All employees: SLA by its own permission; the employees widget has none, so its view permission does not count.
		Assert.True(await DashboardWidgetPermissionHelper.HasAllEmployeesPermission(peerRoles, granted, "sla"));
		Assert.False(await DashboardWidgetPermissionHelper.HasAllEmployeesPermission(peerRoles, granted, "employees"));
		Assert.True(await DashboardWidgetPermissionHelper.HasAllEmployeesPermission(peerRoles, systemRole, "employees"));

		// No user: nothing, and every flag off.
		Assert.False(await DashboardWidgetPermissionHelper.HasDashboardWidgetPermission(peerRoles, null, "sla"));
		var flags = await DashboardWidgetPermissionHelper.GetUserWidgetPermissions(peerRoles, granted);
		Assert.True(flags.SLA && flags.SLAAllEmployees && flags.Employees);
		Assert.False(flags.Tickets || flags.EmployeesTimecard);
	}
}
