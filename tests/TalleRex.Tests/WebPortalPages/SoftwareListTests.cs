using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's installed software list (053): an app installed by Intune counts and filters as Intune even
/// with an agent settings key, only the others with a key as Autopilot, and the search matches name or vendor.</summary>
public class SoftwareListTests
{
	[Fact]
	public async Task IntuneWinsOverAutopilot_AndTheSearchMatchesTheVendor()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var apps = new[]
		{
			new AppUi { Name = "Zoom", Vendor = "Zoom Video", WinAgentSettingsKey = "zoom" },
			new AppUi { Name = "Chrome", Vendor = "Google", IntuneAppId = 4, WinAgentSettingsKey = "chrome" },
			new AppUi { Name = "Notepad++", Vendor = "Don Ho" },
		};
		var cut = context.Render<SoftwareList>(p => p.Add(x => x.Applications, apps));
		string[] Shown() => cut.FindAll(".software-list__item-name").Select(e => e.TextContent.Trim()).ToArray();
		var tabs = () => cut.FindAll(".software-list__tabs a");

		Assert.Equal(["All (3)", "InstalledByIntune (1)", "InstalledByAutopilot (1)"], tabs().Select(t => string.Join(" ", t.TextContent.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))));
		Assert.Equal(["Chrome", "Notepad++", "Zoom"], Shown());

		await tabs()[2].ClickAsync(new());
		Assert.Equal(["Zoom"], Shown());
		await tabs()[1].ClickAsync(new());
		Assert.Equal(["Chrome"], Shown());

		await tabs()[0].ClickAsync(new());
		cut.Find(".software-list__search input").Change(" don ");
		Assert.Equal(["Notepad++"], Shown());
	}
}
