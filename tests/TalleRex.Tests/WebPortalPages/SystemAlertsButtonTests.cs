using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.SystemAlerts;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The header's system alerts button (053): it shows only when the server has system alerts enabled, with the
/// critical and warning counts together on its badge, and opening the panel asks for the alerts again; a failed load
/// shows no button.</summary>
public class SystemAlertsButtonTests
{
	[Fact]
	public async Task EnabledAlerts_ShowTheirCount_AndOpeningThePanelReloadsThem()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (alerts, fake) = ControllerFake.Create<ISystemAlertsController>((_, _) =>
			Task.FromResult(new SystemAlertsResponse { Enabled = true, CriticalCount = 2, WarningCount = 1 }));
		context.Services.AddSingleton(alerts);

		var cut = context.Render<SystemAlertsButton>();

		cut.WaitForAssertion(() => Assert.Equal("3", cut.Find(".system-alerts-badge").TextContent.Trim()));
		Assert.Single(fake.Calls);
		await cut.Find(".system-alerts-button").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count));
	}

	[Fact]
	public async Task AFailedLoad_ShowsNoButton()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (alerts, fake) = ControllerFake.Create<ISystemAlertsController>((_, _) => Task.FromException<SystemAlertsResponse>(new HttpRequestException("down")));
		context.Services.AddSingleton(alerts);

		var cut = context.Render<SystemAlertsButton>();

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		Assert.Empty(cut.FindAll(".system-alerts-container"));
	}
}
