using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Intune app's users (053): the list shows only the organization's accounts assigned to the app, removing
/// the ticked ones and saving with exit sends the remaining account ids, then goes back to the parent page.</summary>
public class IntuneAppUsersTests
{
	[Fact]
	public async Task RemovingATickedUser_SendsTheRest_AndSaveAndExitLeaves()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.ComponentFactories.AddStub<AccountsSelector>();
		var (apps, fake) = ControllerFake.Create<IApplicationsController>((name, _) => name switch
		{
			nameof(IApplicationsController.GetAccountIdsByIntuneAppId) => Task.FromResult(new List<int> { 1, 2 }),
			nameof(IApplicationsController.GetIntuneAppAccountMembershipStatuses) => Task.FromResult(new List<IntuneAppMembershipStatusUi>()),
			nameof(IApplicationsController.SaveIntuneAppUsers) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(apps);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeAccountController>((name, _) => name == nameof(IExchangeAccountController.GetAccounts)
			? Task.FromResult(new[] { Account(1, "Ann Lee"), Account(2, "Bob Ray"), Account(3, "Cy Tam") })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationController>((_, _) => Task.FromResult(new OrganizationInfoUi { Id = 5 })).Controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<IntuneAppUsers>(p => p.AddCascadingValue(actions)
			.Add(x => x.OrgItemId, 5).Add(x => x.IntuneAppId, 9).Add(x => x.ParentControl, Control.DevicesApplications_Index));
		cut.WaitForAssertion(() => Assert.Contains("Bob Ray", cut.Markup));
		Assert.DoesNotContain("Cy Tam", cut.Markup);

		await cut.FindAll("tr").First(r => r.TextContent.Contains("Ann Lee")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("button").First(b => b.TextContent.Contains("Button_Delete")).ClickAsync(new());
		cut.WaitForAssertion(() => Assert.DoesNotContain("Ann Lee", cut.Markup));
		await cut.FindAll("button").First(b => b.TextContent.Contains("SaveAndExit")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IApplicationsController.SaveIntuneAppUsers)));
		var save = Assert.Single(fake.Calls, c => c.Name == nameof(IApplicationsController.SaveIntuneAppUsers));
		Assert.Equal(5, save.Args[0]);
		Assert.Equal(9, save.Args[1]);
		Assert.Equal([2], (List<int>)save.Args[2]!);
		var parent = UrlInfo.BuildUrl(Control.DevicesApplications_Index, orgItemId: 5);
		cut.WaitForAssertion(() => Assert.Equal(navigation.ToAbsoluteUri(parent).ToString(), navigation.Uri));
	}

	private static ExchangeAccountUi Account(int id, string name) => new() { AccountId = id, AccountName = name.Replace(" ", "."), DisplayName = name, IsO365Account = true };
}
