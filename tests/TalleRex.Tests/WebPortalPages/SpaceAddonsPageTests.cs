using System.Net;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.EnterpriseServer;
using TalleRex.Tests.WebPortalClient;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using ServerPackageAddons = TalleRex.Core.WebPortal.Server.Controllers.Account.PackageAddonsController;
using ServerPackages = TalleRex.Core.WebPortal.Server.Controllers.Packages.PackageController;
using SpaceAddonsPage = TalleRex.Core.WebPortal.Client.Pages.Account.SpaceAddons.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The space add-ons page (part 052) of a customer's space, opened by the administrator: the portal server's
/// package controllers and the Enterprise Server's packages service on SQLite answer it with the space's plan (the
/// owner's plans offered) and the add-on bought on it.</summary>
public class SpaceAddonsPageTests
{
	[Fact]
	public async Task The_administrator_sees_the_add_on_of_a_customers_space_and_its_plan()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1);
		var http = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin" }, PeerPermContext.Admin)) };
		var proxies = new ProxyProvider(http, scope.ServiceProvider);
		var data = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
		var customer = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
		data.Users.Add(customer);
		data.SaveChanges();
		var planId = await proxies.Packages.AddHostingPlanAsync(new HostingPlanInfo { PlanName = "Gold", UserId = 1, Available = true, Groups = [], Quotas = [] });
		var addonId = await proxies.Packages.AddHostingAddonAsync(new HostingPlanInfo { PlanName = "Extra storage", UserId = 1, Available = true, IsAddon = true, Groups = [], Quotas = [] });
		var spaceId = (await proxies.Packages.AddPackageWithResourcesAsync(customer.UserID, planId, "Alpha space", 1, false, false, "", false, false, null, false, "")).Result;
		Assert.True((await proxies.Packages.AddPackageAddonByIdAsync(spaceId, addonId, 3)).Result > 0);

		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"serveradmin","UserId":1,"EffectiveUserId":1}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		var (authorized, peerRoles) = SignedIn(proxies, Claims(new UserInfo { UserId = 1, Username = "serveradmin" }, PeerPermContext.Admin));
		context.Services.AddSingleton<IPackageController>(new ServerPackages(proxies, authorized, null!, null!, peerRoles));
		context.Services.AddSingleton<IPackageAddonsController>(new ServerPackageAddons(proxies, authorized, null!));
		context.Services.AddSingleton(ControllerFake.Create<ITalleRexAccountProfilePoliciesController>((_, _) => Task.FromResult(false)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IEcommerceController>((_, _) => Task.FromResult(Array.Empty<SubscriptionUi>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(new List<DataSetQuotaGroupUi>())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.ComponentFactories.AddStub<DisplayQuotasWithTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo($"/account/space-addons/index?userId={customer.UserID}&packageId={spaceId}");

		var cut = context.Render<SpaceAddonsPage>(p => p.AddCascadingValue(new ViewMode(new ViewModeMutable { IsVw = true })));

		cut.WaitForAssertion(() => Assert.Contains("Extra storage", cut.Find("table").TextContent));
		Assert.Contains(cut.FindAll(".sao .panel-hdr h2"), h => h.TextContent.Contains("/ Gold"));
		var row = cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Extra storage"));
		Assert.Contains(row.QuerySelectorAll("td"), td => td.TextContent.Trim() == "3");
		// The plan tab's picker offers the plans of the customer's owner.
		cut.FindAll(".tab-item").Single(t => t.TextContent.Trim() == "HostingPlan").Click();
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("select option"), o => o.TextContent.Trim() == "Gold"));
	}
}
