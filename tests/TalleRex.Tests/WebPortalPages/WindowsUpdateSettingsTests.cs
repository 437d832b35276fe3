using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Windows Update settings section: automatic updates left not configured stay not configured when the
/// section is shown again, so saving hands no update policy on.</summary>
public class WindowsUpdateSettingsTests
{
	[Fact]
	public async Task NotConfiguredAutomaticUpdatesStayNotConfigured()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var settings = new WindowsUpdateSettingsUi { NoAutoUpdate = NoAutoUpdate.Default };

		context.Render<WindowsUpdateSettings>(p => p.Add(x => x.Settings, settings));

		Assert.Equal(NoAutoUpdate.Default, settings.NoAutoUpdate);
	}
}
