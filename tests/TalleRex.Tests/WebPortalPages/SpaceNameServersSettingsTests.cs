using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A space's name servers setting (part 052): the space's semicolon-joined name servers show one per row,
/// and saving writes the edited rows back into the setting in the same form.</summary>
public class SpaceNameServersSettingsTests
{
	[Fact]
	public async Task TheEditedRowsAreSavedBackIntoTheSetting()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var cut = context.Render<NameServers>();

		await cut.InvokeAsync(() => cut.Instance.BindSettings(new PackageSettingModel { NameServers = "ns1.contoso.test;ns2.contoso.test" }, true));
		cut.WaitForAssertion(() => Assert.Equal(["ns1.contoso.test", "ns2.contoso.test"], cut.FindAll("input").Select(i => i.GetAttribute("value"))));
		cut.FindAll("input")[1].Change("ns9.contoso.test");
		var saved = new PackageSettingModel();
		cut.Instance.SaveSettings(saved);

		Assert.Equal("ns1.contoso.test;ns9.contoso.test", saved.NameServers);
	}
}
