using System.Data;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.HostingSpaces;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The create hosting space page (part 052): a space refused for exceeding quotas shows each exceeded quota
/// with its value and stays on the page; a reseller is turned away before anything about the customer is asked.</summary>
public class HostingSpaceCreatePageTests
{
	[Fact]
	public async Task ARefusedSpace_ListsTheExceededQuotas_AndStaysOnThePage()
	{
		await using var context = new BunitContext();
		var quotas = new DataTable();
		quotas.Columns.Add("QuotaName");
		quotas.Columns.Add("QuotaValue");
		quotas.Rows.Add("OS.Diskspace", "500");
		var refused = new PackageResultUi { ErrorName = "QUOTA_EXCEEDED", ExceedingQuotas = new DataSet() };
		refused.ExceedingQuotas.Tables.Add(quotas);
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.HostingSpaceCreateConfigureInfo) => Task.FromResult(new HostingSpaceCreateConfigureInfoUi()),
			nameof(IPackageController.AddPackageWithResources) => Task.FromResult(refused),
			_ => throw new InvalidOperationException(name)
		});
		Arrange(context, UserRoleUi.Administrator, packages);
		context.Services.AddSingleton(ControllerFake.Create<IQuotaViewerController>((name, args) => name switch
		{
			nameof(IQuotaViewerController.GetQuotaTitle) => Task.FromResult((string)args[0]! == "OS.Diskspace" ? "Disk space" : "?"),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var navigation = Navigate(context);

		var cut = context.Render<Create>();
		cut.WaitForAssertion(() => cut.Find("form"));
		var plan = cut.FindComponents<DropdownSelector<int?>>()[0].Instance;
		await cut.InvokeAsync(() => plan.SelectedValueChanged.InvokeAsync(4));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains("Disk space (500)", cut.Find(".hsc-form-error").TextContent));
		Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageController.AddPackageWithResources) && (int)c.Args[0]! == 8);
		Assert.EndsWith("/account/user-spaces/create?userId=8", navigation.Uri);
	}

	[Fact]
	public async Task AReseller_IsTurnedAway()
	{
		await using var context = new BunitContext();
		var (users, fake) = ControllerFake.Create<IUsersController>((name, _) => throw new InvalidOperationException(name));
		Arrange(context, UserRoleUi.Reseller, ControllerFake.Create<IPackageController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(users);
		var navigation = Navigate(context);

		var cut = context.Render<Create>();

		cut.WaitForAssertion(() => Assert.DoesNotContain("create", navigation.Uri));
		Assert.Empty(fake.Calls);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");
	}

	private static void Arrange(BunitContext context, UserRoleUi role, IPackageController packages)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserId = 1, Role = role }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { UserName = "ann", OwnerId = 1 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageAddonsController>((name, _) => name switch
		{
			nameof(IPackageAddonsController.GetUserAvailableHostingPlans) => Task.FromResult(new List<HostingPlanInfoUi> { new() { PlanId = 4, PlanName = "Basic" } }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationServiceLevelsController>((name, _) => name switch
		{
			nameof(IOrganizationServiceLevelsController.GetOrganizationServiceLevels) => Task.FromResult(new List<OrganizationServiceLevelUi>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(packages);
		context.ComponentFactories.AddStub<PageContainer>(ps => ps.Get(x => x.ChildContent));
	}

	private static BunitNavigationManager Navigate(BunitContext context)
	{
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/account/user-spaces/create?userId=8");
		return navigation;
	}
}
