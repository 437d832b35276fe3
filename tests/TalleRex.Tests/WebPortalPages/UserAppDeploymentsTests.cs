using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The user's app deployments tab (part 014): a user who is not an Azure AD (O365) user is warned, and
/// saving sends the ids of the apps assigned to the user, then save-and-exit returns to the organization's users.</summary>
public class UserAppDeploymentsTests
{
	[Fact]
	public async Task ANonAzureUserIsWarned_AndSaveAndExitSendsTheAssignedAppsAndLeaves()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 11 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetUserGeneralSettings)
			? Task.FromResult(new OrganizationUserUi { IsO365Account = false })
			: throw new InvalidOperationException(name)).Controller);
		var (apps, fake) = ControllerFake.Create<IApplicationsController>((name, _) => name switch
		{
			nameof(IApplicationsController.GetOrgIntuneAppsByAccountId) => Task.FromResult(new List<IntuneAppOrgUi> { new() { Id = 3, IntuneAppId = 30 }, new() { Id = 8, IntuneAppId = 80 } }),
			nameof(IApplicationsController.GetOrgIntuneApps) => Task.FromResult(new List<IntuneAppOrgUi>()),
			nameof(IApplicationsController.GetIntuneApps) => Task.FromResult(new List<IntuneAppUi>()),
			nameof(IApplicationsController.GetAccountIntuneAppMembershipStatuses) => Task.FromResult(new List<IntuneAppMembershipStatusUi>()),
			nameof(IApplicationsController.SaveIntuneAppsForAccount) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(apps);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<UserTabs>();
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/organization/active-users/edit-tabs/app-deployments?accountId=31&orgItemId=4&packageId=2");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<AppDeployments>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => cut.Find(".alert-warning"));

		await cut.FindAll("button").First(b => b.TextContent.Contains("SaveAndExit", StringComparison.OrdinalIgnoreCase)).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IApplicationsController.SaveIntuneAppsForAccount)));
		var save = fake.Calls.Single(c => c.Name == nameof(IApplicationsController.SaveIntuneAppsForAccount));
		Assert.Equal((4, 31), ((int?)save.Args[0], (int)save.Args[1]!));
		Assert.Equal([3, 8], (List<int>)save.Args[2]!);
		cut.WaitForAssertion(() => Assert.EndsWith("organizations/organization/active-users/index?packageId=2&orgItemId=4", navigation.Uri));
	}
}
