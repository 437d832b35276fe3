using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using HostingAddonEditPage = TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons.Edit;
using HostingPlanEditPage = TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The hosting plan and hosting add-on edit pages (part 052), opened by the administrator: each shows the plan or
/// add-on that the package controller gives for the id of its address, and its quotas in the quota editor.</summary>
public class HostingPlanAddonEditPagesTests
{
	[Fact]
	public async Task The_plan_edit_page_shows_the_plan_and_its_quota()
	{
		var (context, fake) = Context((nameof(IPackageController.GetHostingPlan), Task.FromResult(new HostingPlanEditModel { PlanId = 5, PlanName = "Gold" })));
		await using var _ = context;
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/hosting-plans/edit?id=5&userId=1");

		var cut = context.Render<HostingPlanEditPage>();

		cut.WaitForAssertion(() => Assert.Contains("Disk space:", cut.Find(".hpe-quotas").TextContent));
		Assert.Contains(cut.FindAll(".hpe-name-field input"), i => i.GetAttribute("value") == "Gold");
		Assert.Equal(500, cut.FindComponent<QuotaEditor>().Instance.QuotaValue);
		Assert.Equal(5, (int)fake.Calls.Single(c => c.Name == nameof(IPackageController.GetHostingPlan)).Args[0]!);
	}

	[Fact]
	public async Task The_add_on_edit_page_shows_the_add_on_and_its_quota()
	{
		var (context, fake) = Context((nameof(IPackageController.GetHostingAddon), Task.FromResult(new HostingAddonEditModel { PlanId = 8, PlanName = "Extra storage" })));
		await using var _ = context;
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/hosting-addons/edit?id=8&userId=1");

		var cut = context.Render<HostingAddonEditPage>();

		cut.WaitForAssertion(() => Assert.Contains("Disk space:", cut.Find(".hae-quotas").TextContent));
		Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "Extra storage");
		Assert.Equal(500, cut.FindComponent<QuotaEditor>().Instance.QuotaValue);
		Assert.Equal(8, (int)fake.Calls.Single(c => c.Name == nameof(IPackageController.GetHostingAddon)).Args[0]!);
	}

	/// <summary>The administrator signed in, a plan or add-on answered by the package controller, and one quota group
	/// (disk space 500 of unlimited) from the package quotas controller.</summary>
	private static (BunitContext Context, ControllerFake Packages) Context((string Name, object Answer) plan)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { UserId = 1, Role = UserRoleUi.Administrator })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { UserId = 1, Role = UserRoleUi.Administrator })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<ISystemController>((_, _) => Task.FromResult(true)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IEcommerceController>((_, _) => Task.FromResult(false)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainDnsController>((_, _) => Task.FromResult(0)).Controller);
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetRawAllServers) => Task.FromResult(new[] { new ServerShortInfoUi { ServerId = 2, ServerName = "web01" } }) as object,
			_ when name == plan.Name => plan.Answer,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(packages);
		var disk = new DataSetQuotaValueUi { QuotaId = 1, QuotaName = "OS.Diskspace", QuotaTitle = "Disk space", QuotaTypeId = 2, QuotaAllocatedValue = 500, AvailableQuotaValue = -1 };
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, _) => name == nameof(IPackageQuotasController.GetHostingPlanQuotasWithoutOffers)
			? Task.FromResult(new List<DataSetQuotaGroupUi> { new() { GroupId = 1, GroupName = "OS", GroupTitle = "Operating system", Enabled = true, ParentEnabled = true, Quotas = [disk] } })
			: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		return (context, fake);
	}
}
