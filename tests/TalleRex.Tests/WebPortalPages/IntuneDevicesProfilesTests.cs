using System.Text;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Intune device profiles of the device settings (053): importing a profile sends its content with the
/// tab's platform and hands the parsed settings to the tab, a profile without content sends nothing, and the export
/// saves the content under a name of organization and profile.</summary>
public class IntuneDevicesProfilesTests
{
	[Fact]
	public async Task AProfileIsImportedForTheTabsPlatform_AndAnEmptyOneIsNotSent()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var imported = new ImportedIntuneSettingsUi();
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetIntuneDevicesProfiles) => Task.FromResult(new[]
			{
				new IntuneDevicesProfileUi { Name = "Win", Content = "{\"a\":1}" },
				new IntuneDevicesProfileUi { Name = "Blank", Content = null },
			}),
			nameof(IDevicesController.LoadIntuneCatalogSettingsFromFile) => Task.FromResult(imported),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		ImportedIntuneSettingsUi? received = null;
		var cut = context.Render<IntuneDevicesProfiles>(p => p.Add(x => x.OrgItemId, 12).Add(x => x.Platform, IntuneSettingsPlatformTypeUi.Mac)
			.Add(x => x.ImportClicked, (ImportedIntuneSettingsUi s) => received = s));
		cut.WaitForAssertion(() => Assert.Equal(2, Buttons(cut, "Button.Import").Count));
		Assert.Equal(new object?[] { 12 }, fake.Calls.Single().Args);

		Buttons(cut, "Button.Import")[1].Click();
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IDevicesController.LoadIntuneCatalogSettingsFromFile));
		Assert.Null(received);

		Buttons(cut, "Button.Import")[0].Click();
		cut.WaitForAssertion(() => Assert.Same(imported, received));
		var load = fake.Calls.Single(c => c.Name == nameof(IDevicesController.LoadIntuneCatalogSettingsFromFile));
		Assert.Equal("{\"a\":1}", Encoding.UTF8.GetString((byte[])load.Args[0]!));
		Assert.Equal(IntuneSettingsPlatformTypeUi.Mac, load.Args[1]);

		Buttons(cut, "Button.Export")[1].Click();
		Buttons(cut, "Button.Export")[0].Click();
		var save = Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "saveAsFile");
		Assert.Equal("IntuneProfile_12_Win.json", save.Arguments[0]);
	}

	private static List<AngleSharp.Dom.IElement> Buttons(IRenderedComponent<IntuneDevicesProfiles> cut, string caption) =>
		cut.FindAll("button").Where(b => b.TextContent.Contains(caption)).ToList();
}
