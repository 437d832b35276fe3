using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TemplateAdd = TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.WindowsAutopilotTemplates.Add;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Adding a Windows Autopilot template (016): a copy starts from the template it copies and is added as
/// the form holds it.</summary>
public class WindowsAutopilotTemplateAddTests
{
	[Fact]
	public async Task ACopy_StartsFromTheCopiedTemplate_AndIsAdded()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var copied = new WindowsAutopilotTemplateUi
		{
			Name = "Kiosk copy", Description = "", Type = WindowsAutopilotTemplateTypeUi.Custom,
			DeploymentMode = WindowsAutopilotTemplateDeploymentModeUi.UserDriven,
			AzureAdJoinType = WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined,
			HybridAzureADJoinSkipConnectivityCheck = WindowsAutopilotTemplateYesNoTypeUi.Yes,
			ShowMicrosoftSoftwareLicenseTerms = WindowsAutopilotTemplateShowHideTypeUi.Hide,
			ShowPrivacySettings = WindowsAutopilotTemplateShowHideTypeUi.Hide,
			HideChangeAccountOptions = WindowsAutopilotTemplateShowHideTypeUi.Hide,
			UserAccountType = WindowsAutopilotTemplateUserAccountTypeUi.Standard,
			PreprovisioningAllowed = WindowsAutopilotTemplateYesNoTypeUi.No,
			Locale = "os-default",
			KeyboardSelectionPageSkipped = WindowsAutopilotTemplateYesNoTypeUi.No,
			ApplyDeviceNameTemplate = WindowsAutopilotTemplateYesNoTypeUi.No,
			ConvertAllTargetedDevicesToAutopilot = WindowsAutopilotTemplateYesNoTypeUi.Yes,
		};
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetWindowsAutopilotTemplateLocaleList) => Task.FromResult(new[] { new WindowsAutopilotTemplateLocaleListItemUi { Name = "OS default", Code = "os-default" } }),
			nameof(IDevicesController.CopyWindowsAutopilotTemplate) => Task.FromResult<WindowsAutopilotTemplateUi?>(copied),
			nameof(IDevicesController.AddWindowsAutopilotTemplate) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/settings/windows-autopilot-templates/add?copyFromId=5");

		var cut = context.Render<TemplateAdd>();
		cut.WaitForAssertion(() => cut.Find("form"));
		Assert.Equal([null, 5], fake.Calls.Single(c => c.Name == nameof(IDevicesController.CopyWindowsAutopilotTemplate)).Args);
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.AddWindowsAutopilotTemplate)));
		var added = (WindowsAutopilotTemplateUi)fake.Calls.Single(c => c.Name == nameof(IDevicesController.AddWindowsAutopilotTemplate)).Args[0]!;
		Assert.Equal("Kiosk copy", added.Name);
	}
}
