using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The trusted sites of the device settings (053): only a site of these settings, not an inherited one, can be
/// edited, and updating it replaces that site in place even when its address was changed.</summary>
public class DeviceTrustedSitesTests
{
	[Fact]
	public async Task AnEditedSiteIsReplacedInPlace_AndInheritedSitesHaveNoEdit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<InternetZoneSettings>();
		var settings = new WinAgentSettingsUi
		{
			InternetZoneSettings = new Setting<InternetZoneSettingsUi> { Value = new InternetZoneSettingsUi() },
			TrustedSites = new Setting<TrustedSiteUi[]>
			{
				ParentAllowUserControl = true,
				Value =
				[
					new TrustedSiteUi { Url = "https://corp.test", IsInherited = true, Zone = TrustedSiteZoneUi.Intranet },
					new TrustedSiteUi { Url = "https://old.test", Comment = "old", Zone = TrustedSiteZoneUi.Intranet },
				]
			}
		};

		var cut = context.Render<TrustedSites>(p => p.Add(x => x.Settings, settings));

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".fa-edit")));
		cut.Find(".fa-edit").ParentElement!.Click();
		cut.Find("input[type=text]").Change("https://new.test");
		cut.FindAll("button").First(b => b.TextContent.Trim() == "Update").Click();

		Assert.Equal(["https://corp.test", "https://new.test"], settings.TrustedSites.Value.Select(s => s.Url));
		Assert.Equal("old", settings.TrustedSites.Value[1].Comment);
	}

	[Fact]
	public async Task UpdatingASiteDeletedWhileItWasEdited_LeavesTheListAsItIs()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<InternetZoneSettings>();
		var settings = new WinAgentSettingsUi
		{
			InternetZoneSettings = new Setting<InternetZoneSettingsUi> { Value = new InternetZoneSettingsUi() },
			TrustedSites = new Setting<TrustedSiteUi[]>
			{
				ParentAllowUserControl = true,
				Value = [new TrustedSiteUi { Url = "https://old.test", Zone = TrustedSiteZoneUi.Intranet }]
			}
		};

		var cut = context.Render<TrustedSites>(p => p.Add(x => x.Settings, settings));

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".fa-edit")));
		cut.Find(".fa-edit").ParentElement!.Click();
		cut.Find(".fa-trash-alt").ParentElement!.Click();
		cut.WaitForAssertion(() => Assert.Empty(settings.TrustedSites.Value));
		cut.FindAll("button").First(b => b.TextContent.Trim() == "Update").Click();

		Assert.Empty(settings.TrustedSites.Value);
	}
}
