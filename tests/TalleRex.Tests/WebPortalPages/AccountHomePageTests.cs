using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using HomeIndex = TalleRex.Core.WebPortal.Client.Pages.Account.Home.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The account home page (053), where "/" and the sign-in lead: for an administrator it opens the admin
/// dashboard with the account information widget, offers the accounts widget where the account menu has entries
/// (PeerPerm.AccessibleTo, full for a non-peer), and saves the first layout of the widgets that are switched on.</summary>
public class AccountHomePageTests
{
	[Fact]
	public async Task TheHomeOfAnAdministrator_ShowsTheAdminDashboardAndSavesItsFirstLayout()
	{
		Assert.Contains(typeof(HomeIndex).GetCustomAttributes<RouteAttribute>(), r => r.Template.TrimStart('/') == UrlInfo.BuildUrl(Control.Home_Index));

		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var admin = new UserUi { UserId = 1, UserName = "serveradmin", FirstName = "Server", LastName = "Admin", Role = UserRoleUi.Administrator };
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser
			{
				IsAuthenticated = true, UserName = "serveradmin", UserId = 1, EffectiveUserId = 1, Role = UserRoleUi.Administrator, AccountType = 1
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfoIfAvailable) or nameof(IUsersController.GetUserInfo) => Task.FromResult(admin),
			nameof(IUsersController.IsUserStatusChangeTaskScheduled) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name switch
		{
			nameof(IMenuController.GetDefaults) => Task.FromResult(new MenuDefaults()),
			nameof(IMenuController.GetMenu) => Task.FromResult(new MenuModel
			{
				Items = [new MenuItem { Title = "Account", Items = [new MenuItem { Title = "Customers" }, new MenuItem { Title = "Peers" }] }]
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (home, homeFake) = ControllerFake.Create<IHomeController>((name, _) => name switch
		{
			nameof(IHomeController.GetUserWidgetSettings) => Task.FromResult(new WidgetSettingsUi
			{
				DisplaySettings = new DisplaySettingsUi { AccountInformation = true, Accounts = true }
			}),
			nameof(IHomeController.SaveUserWidgetSettings) => Task.CompletedTask,
			nameof(IHomeController.GetUsersSummary) => Task.FromResult(new UsersSummary { All = 3 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(home);
		context.Services.AddSingleton(ControllerFake.Create<ITelrivanSettingsController>((name, _) => name switch
		{
			nameof(ITelrivanSettingsController.IsAzureTicketSearchConfigured) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((name, _) => name switch
		{
			nameof(IConnectWiseController.IsConnectWiseIntegrationEnabled) or nameof(IConnectWiseController.IsSmileBackIntegrationEnabled) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		}).Controller);

		var cut = context.Render<HomeIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Server Admin", cut.Find("[gs-id=accountInformation]").TextContent));
		Assert.Single(cut.FindAll("[gs-id=accounts]"));
		var saved = (WidgetSettingsUi)homeFake.Calls.Single(c => c.Name == nameof(IHomeController.SaveUserWidgetSettings)).Args[1]!;
		Assert.Contains("\"Id\":\"AccountInformation\"", saved.GridTemplate12);
		Assert.Contains("\"Id\":\"Accounts\"", saved.GridTemplate24);
	}
}
