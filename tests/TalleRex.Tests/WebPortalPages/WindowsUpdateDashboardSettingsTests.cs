using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Windows Update dashboard's threshold settings (053): an "exposed" limit that is not above the
/// "current" one is refused with an error and not saved; a valid pair is saved and handed back to the panel.</summary>
public class WindowsUpdateDashboardSettingsTests
{
	[Fact]
	public async Task AnExposedLimitNotAboveCurrent_IsRefused_AndAValidPairSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (dashboard, fake) = ControllerFake.Create<IWindowsUpdateDashboardController>((name, _) =>
			name == nameof(IWindowsUpdateDashboardController.SaveQualityThresholds) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(dashboard);
		WudQualityThresholdsUi? saved = null;
		var cut = context.Render<WindowsUpdateDashboardSettings>(p => p.Add(x => x.OnSaved, (WudQualityThresholdsUi? t) => saved = t));

		await cut.InvokeAsync(() => cut.Instance.Open(new WudQualityThresholdsUi { CurrentMaxDays = 7, ExposedMaxDays = 15 }));
		cut.FindAll("input[type=number]")[1].Change("7");
		await cut.Find(".modal-footer button").ClickAsync(new());
		Assert.Empty(fake.Calls);
		Assert.Null(saved);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");

		cut.FindAll("input[type=number]")[1].Change("20");
		await cut.Find(".modal-footer button").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.NotNull(saved));
		var sent = (WudQualityThresholdsUi)fake.Calls.Single().Args[0]!;
		Assert.Equal((7, 20), (sent.CurrentMaxDays, sent.ExposedMaxDays));
		Assert.Equal(20, saved!.ExposedMaxDays);
	}
}
