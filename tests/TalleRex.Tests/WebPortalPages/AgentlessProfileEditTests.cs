using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.AgentlessProfiles;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Agentless device profile editor (066): a stored switch setting is shown as a switch even when its
/// stored value is empty.</summary>
public class AgentlessProfileEditTests
{
	[Fact]
	public async Task AStoredSwitchWithAnEmptyValue_IsShownAsAnOffSwitch()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var profile = new IntuneAgentlessDeviceProfileUi
		{
			Id = 4,
			Name = "Kiosk lock",
			Settings = [new IntuneDeviceTemplateSettingUi { SettingId = "device_lock", UxBehavior = "toggle", Value = "" }]
		};
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetIntuneAgentlessDeviceProfile) => Task.FromResult<IntuneAgentlessDeviceProfileUi?>(profile),
			nameof(IDevicesController.LoadTemplateIntuneCatalogSettings) => Task.FromResult(new[]
			{
				new IntuneSettingUi { SettingId = "device_lock", UxBehavior = "toggle", DisplayName = "Lock the device", Category = "Security" }
			}),
			nameof(IDevicesController.LoadDependentIntuneCatalogSettings) => Task.FromResult(Array.Empty<IntuneSettingUi>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetOrganizationO365TenantId)
			? Task.FromResult<Guid?>(null)
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IApplicationsController>((name, _) => name == nameof(IApplicationsController.GetOrgIntuneAppsByPolicyId)
			? Task.FromResult(new List<IntuneAppOrgUi>())
			: throw new InvalidOperationException(name)).Controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/organizations/devices/agentless-profiles/edit?id=4&orgItemId=9");

		var cut = context.Render<Edit>();

		cut.WaitForAssertion(() => Assert.Contains("Lock the device", cut.Markup));
		var lockSwitch = cut.FindAll("div.custom-switch").Single(d => d.TextContent.Contains("Lock the device")).QuerySelector("input[type=checkbox]");
		Assert.False(lockSwitch!.HasAttribute("checked"));
	}
}
