using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The service watch widget's threshold dialog (053): a save that fails leaves the widget settings with the
/// thresholds they had, not the unsaved ones typed in the dialog.</summary>
public class ServiceWatchThresholdSettingsTests
{
	[Fact]
	public async Task AFailedSave_KeepsTheStoredThresholds()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (home, fake) = ControllerFake.Create<IHomeController>((name, _) =>
			name == nameof(IHomeController.SaveUserWidgetSettings) ? Task.FromException(new InvalidOperationException("down")) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(home);
		var settings = new WidgetSettingsUi { ServiceWatchSettings = new ServiceWatchSettingsUi { FollowUpThreshold = 3, OldTicketAgeDays = 14 } };
		var cut = context.Render<ServiceWatchThresholdSettings>(p => p.Add(x => x.UserId, 7).Add(x => x.Settings, settings));

		await cut.InvokeAsync(() => cut.Instance.Open());
		await cut.InvokeAsync(() => cut.FindComponents<NumberInput<int>>()[0].Instance.ValueChanged.InvokeAsync(9));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		Assert.Equal((3, 14), (settings.ServiceWatchSettings.FollowUpThreshold, settings.ServiceWatchSettings.OldTicketAgeDays));
	}
}
