using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.SystemAlerts;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The portal's main layout (053, Shared): a licence in its last two days shows a notice above the page (a
/// warning the user may close while days remain, an error on its last day) and only then asks for the billing address;
/// earlier it shows none.</summary>
public class MainLayoutTests
{
	[Theory]
	[InlineData(5, null)]
	[InlineData(2, "alert-warning")]
	[InlineData(0, "alert-danger")]
	public async Task TheLicenceNotice_ShowsOnlyInTheLastDays(int daysLeft, string? notice)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<ViewModeMutable>("getViewMode").SetResult(new ViewModeMutable());
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser
		{
			IsAuthenticated = true, UserName = "ann", Role = UserRoleUi.ExternalPowerUser, UserId = 7,
			License = new LicenseUi { IsExists = true, DaysRemainingBeforeExpiration = daysLeft },
		})).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult<string>(null!)).Controller);
		var (system, fake) = ControllerFake.Create<ISystemController>((name, _) => Task.FromResult(name == nameof(ISystemController.GetMachineSid) ? "S-1-5-21" : "https://billing.test/"));
		context.Services.AddSingleton(system);
		context.ComponentFactories.AddStub<NavMenu>();
		context.ComponentFactories.AddStub<Breadcrumb>();
		context.ComponentFactories.AddStub<Logo>();
		context.ComponentFactories.AddStub<GlobalSearch>();
		context.ComponentFactories.AddStub<PasswordManagerButton>();
		context.ComponentFactories.AddStub<CheckInButton>();
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.ComponentFactories.AddStub<SystemAlertsButton>();
		context.ComponentFactories.AddStub<CreditsTag>();
		context.ComponentFactories.AddStub<MaintenanceModeComponent>(ps => ps.Get(x => x.ChildContent));

		var cut = context.Render<MainLayout>(p => p.Add(x => x.Body, b => b.AddMarkupContent(0, "<p id=\"page\">page</p>")));

		cut.WaitForAssertion(() => cut.Find("#page"));
		cut.WaitForAssertion(() => Assert.Equal(notice, cut.FindAll(".page-content-body .alert").SingleOrDefault()?.ClassList.FirstOrDefault(c => c.StartsWith("alert-"))));
		Assert.Equal(notice is null ? [] : ["GetMachineSid", "GetBillingUrl"], fake.Calls.Select(c => c.Name));
	}
}
