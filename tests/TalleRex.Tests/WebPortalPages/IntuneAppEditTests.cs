using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Intune app editor (053): an app that belongs to another organization opens read-only, its fields
/// disabled and no save offered; the organization's own app can be edited and saved.</summary>
public class IntuneAppEditTests
{
	[Theory]
	[InlineData(6, true)]
	[InlineData(5, false)]
	public async Task AnotherOrganizationsApp_OpensReadOnly(int ownerOrgItemId, bool readOnly)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IApplicationsController>((name, _) => name switch
		{
			nameof(IApplicationsController.IsIntuneAppLogoEnabled) => Task.FromResult(false),
			nameof(IApplicationsController.GetIntuneApp) => Task.FromResult(new IntuneAppUi
			{
				Id = 9, OrgItemId = ownerOrgItemId, Type = IntuneAppTypeUi.WinApp, Name = "7-Zip", Config = new IntuneWinAppConfigUi()
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) =>
			name == nameof(IOrganizationSharedController.GetOrganizationO365SettingsCashed) ? Task.FromResult(new OrganizationO365SettingsUi()) : throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<IntuneAppEdit>(p => p.Add(x => x.OrgItemId, 5).Add(x => x.IntuneAppId, 9).Add(x => x.ParentControl, Control.DevicesApplications_Index));

		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "7-Zip"));
		var name = cut.FindAll("input").First(i => i.GetAttribute("value") == "7-Zip");
		Assert.Equal(readOnly, name.HasAttribute("disabled"));
		var buttons = cut.FindAll("button").Select(b => b.TextContent).ToList();
		Assert.Equal(!readOnly, buttons.Any(t => t.Contains("SaveAndExit")));
		Assert.Equal(!readOnly, buttons.Any(t => t.Contains("SaveChanges")));
	}
}
