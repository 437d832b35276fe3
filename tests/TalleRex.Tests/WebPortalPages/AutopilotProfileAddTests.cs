using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using ProfileAdd = TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Add;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Adding an organization's Windows Autopilot profile (066): with nothing to copy it starts in
/// AutopilotForExisiting with its pre-provisioning field; UserDriven resets the fields it locks; the profile is added
/// to the organization of the query.</summary>
public class AutopilotProfileAddTests
{
	[Fact]
	public async Task ANewProfile_SwitchedToUserDriven_IsAddedWithItsLockedFieldsReset()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetWindowsAutopilotTemplateLocaleList) => Task.FromResult(Array.Empty<WindowsAutopilotTemplateLocaleListItemUi>()),
			nameof(IDevicesController.CopyWindowsAutopilotTemplate) => Task.FromResult<WindowsAutopilotTemplateUi?>(null),
			nameof(IDevicesController.AddWindowsAutopilotTemplate) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/devices/windows-autopilot-profiles/add?packageId=2&orgItemId=9");

		var cut = context.Render<ProfileAdd>();
		cut.WaitForAssertion(() => Assert.Contains("PreprovisioningAllowed", cut.Markup));
		cut.Find("input[value=Administrator]").Change("Administrator");
		cut.Find("input[type=Text]").Change("Desk");
		cut.FindAll("a.dropdown-item").First(a => a.TextContent == "UserDriven").Click();
		Assert.DoesNotContain("PreprovisioningAllowed", cut.Markup);
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.AddWindowsAutopilotTemplate)));
		var added = (WindowsAutopilotTemplateUi)fake.Calls.Single(c => c.Name == nameof(IDevicesController.AddWindowsAutopilotTemplate)).Args[0]!;
		Assert.Equal(("Desk", 9, WindowsAutopilotTemplateDeploymentModeUi.UserDriven, WindowsAutopilotTemplateUserAccountTypeUi.Standard),
			(added.Name, added.ItemId, added.DeploymentMode, added.UserAccountType));
	}
}
