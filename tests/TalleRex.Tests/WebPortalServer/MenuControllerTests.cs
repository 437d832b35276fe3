using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Tests.EnterpriseServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The main layout's breadcrumb and menu after sign-in, through MenuController, the es* clients and the services on SQLite.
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

	[Fact]
	public async Task The_administrators_menu_names_every_entry_after_its_view()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1);
		var context = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin));
		var accessor = new HttpContextAccessor { HttpContext = context };
		var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
		var authorized = new AuthorizedUserProvider(accessor, proxies);
		var peerRoles = new PeerRoleService(proxies, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		var packages = new PackageContextService(proxies, accessor);
		var menu = new MenuController(new Keys<MenuController>(), proxies, authorized,
			new MarketplaceMenuBuilder(new Keys<MarketplaceMenuBuilder>(), peerRoles, accessor, proxies),
			new AccountMenuBuilder(new Keys<AccountMenuBuilder>(), peerRoles, accessor, proxies, packages),
			new DocumentationMenuBuilder(new Keys<DocumentationMenuBuilder>(), peerRoles, accessor, proxies, packages),
			new MailMenuBuilder(new Keys<MailMenuBuilder>(), peerRoles, accessor, proxies, packages),
			new DatabasesMenuBuilder(new Keys<DatabasesMenuBuilder>(), peerRoles, accessor, proxies, packages),
			new WebMenuBuilder(new Keys<WebMenuBuilder>(), peerRoles, accessor, proxies, packages),
			new OrganizationMenuBuilder(new Keys<OrganizationMenuBuilder>(), peerRoles, accessor, proxies, packages, authorized, null!),
			new HypervMenuBuilder(new Keys<HypervMenuBuilder>(), peerRoles, accessor, proxies, packages, authorized),
			new DashboardsMenuBuilder(new Keys<DashboardsMenuBuilder>(), peerRoles, accessor, proxies),
			new SettingsMenuBuilder(new Keys<SettingsMenuBuilder>(), peerRoles, accessor, proxies),
			new VoiceMenuBuilder(new Keys<VoiceMenuBuilder>(), peerRoles, accessor, proxies, packages),
			null!, new MemoryCache(new MemoryCacheOptions()), packages, null!, peerRoles)
		{
			ControllerContext = new ControllerContext { HttpContext = context },
		};

		var model = await menu.GetMenu(null, null, null);

		// The sections that the walk opens are there, and no entry at any depth is left without a name.
		var sections = model.Items.ToDictionary(i => i.Title);
		Assert.Superset(new HashSet<string> { "Account", "Dashboards", "Settings" }, sections.Keys.ToHashSet());
		static IEnumerable<MenuItem> All(IEnumerable<MenuItem> items) => items.SelectMany(i => All(i.Items ?? []).Prepend(i));
		Assert.All(All(model.Items), i => Assert.False(string.IsNullOrWhiteSpace(i.Title), i.Url));
		// An entry takes the name of its view, the key that shows where no text is shipped.
		Assert.Equal("Home_Index", sections["Account"].Items.First(i => i.Url == UrlInfo.BuildUrl(Control.Home_Index, 1)).Title);
	}
}
