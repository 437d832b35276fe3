using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Tests.EnterpriseServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The main layout's breadcrumb after sign-in, through MenuController, the es* clients and the services on SQLite.
/// </summary>
public class MenuControllerTests
{
	[Fact]
	public async Task The_administrator_signed_in_on_a_new_install_gets_the_home_page_breadcrumb_with_no_package_selector()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1);
		var context = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin" }, PeerPermContext.Admin));
		var accessor = new HttpContextAccessor { HttpContext = context };
		var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
		var authorized = new AuthorizedUserProvider(accessor, proxies);
		var peerRoles = new PeerRoleService(proxies, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		var breadcrumbs = new BreadcrumbBuilder(null!, proxies, null!, peerRoles, null!, null!, null!);
		var menu = new MenuController(null!, proxies, authorized, null!, null!, null!, null!, null!, null!, null!, null!, null!,
			null!, null!, breadcrumbs, new MemoryCache(new MemoryCacheOptions()), null!, null!, peerRoles)
		{
			ControllerContext = new ControllerContext { HttpContext = context },
		};

		var model = await menu.GetBreadcrumb(null, null, null, "/account/home");

		var crumb = Assert.Single(model.Breadcrumbs);
		Assert.Equal(("serveradmin", "account/home?userId=1"), (crumb.Title, crumb.Url));
		Assert.Null(model.PackageOrgSelectorItems);
		Assert.False(model.IsSelectedUserDifferentFromAuthorized);
		Assert.Equal(1, (await menu.GetDefaults("/account/home")).UserId);
	}
}
