using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using AutopilotEdit = TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Editing a Windows Autopilot profile (066): choosing self-deploying mode forces the Entra join, hidden
/// licence, privacy and account options, a standard account and no pre-provisioning, and the save sends them for the
/// organization of the page.</summary>
public class AutopilotProfileEditTests
{
	[Fact]
	public async Task SelfDeployingForcesItsSettings_IntoWhatIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var profile = new WindowsAutopilotTemplateUi
		{
			Id = 3, Type = WindowsAutopilotTemplateTypeUi.Custom, Name = "Staff", Locale = "en-US",
			DeploymentMode = WindowsAutopilotTemplateDeploymentModeUi.UserDriven,
			AzureAdJoinType = WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraHybridJoined,
			HybridAzureADJoinSkipConnectivityCheck = WindowsAutopilotTemplateYesNoTypeUi.Yes,
			ShowMicrosoftSoftwareLicenseTerms = WindowsAutopilotTemplateShowHideTypeUi.Show,
			ShowPrivacySettings = WindowsAutopilotTemplateShowHideTypeUi.Show,
			HideChangeAccountOptions = WindowsAutopilotTemplateShowHideTypeUi.Show,
			UserAccountType = WindowsAutopilotTemplateUserAccountTypeUi.Administrator,
			PreprovisioningAllowed = WindowsAutopilotTemplateYesNoTypeUi.Yes,
			KeyboardSelectionPageSkipped = WindowsAutopilotTemplateYesNoTypeUi.No,
			ApplyDeviceNameTemplate = WindowsAutopilotTemplateYesNoTypeUi.No,
			ConvertAllTargetedDevicesToAutopilot = WindowsAutopilotTemplateYesNoTypeUi.No,
		};
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetWindowsAutopilotTemplateLocaleList) => Task.FromResult(new[] { new WindowsAutopilotTemplateLocaleListItemUi { Code = "en-US", Name = "English" } }),
			nameof(IDevicesController.GetWindowsAutopilotTemplate) => Task.FromResult<WindowsAutopilotTemplateUi?>(profile),
			nameof(IDevicesController.UpdateWindowsAutopilotTemplate) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2&id=3");
		var cut = context.Render<AutopilotEdit>();
		cut.WaitForAssertion(() => cut.Find("form"));

		cut.FindAll(".dropdown-item").Single(i => i.TextContent.Trim() == "SelfDeploying").Click();
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.UpdateWindowsAutopilotTemplate)));
		var sent = (WindowsAutopilotTemplateUi)fake.Calls.Single(c => c.Name == nameof(IDevicesController.UpdateWindowsAutopilotTemplate)).Args[0]!;
		Assert.Equal(9, sent.ItemId);
		Assert.Equal(WindowsAutopilotTemplateDeploymentModeUi.SelfDeploying, sent.DeploymentMode);
		Assert.Equal(WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined, sent.AzureAdJoinType);
		Assert.Equal((WindowsAutopilotTemplateShowHideTypeUi.Hide, WindowsAutopilotTemplateShowHideTypeUi.Hide, WindowsAutopilotTemplateShowHideTypeUi.Hide),
			(sent.ShowMicrosoftSoftwareLicenseTerms, sent.ShowPrivacySettings, sent.HideChangeAccountOptions));
		Assert.Equal((WindowsAutopilotTemplateUserAccountTypeUi.Standard, WindowsAutopilotTemplateYesNoTypeUi.No), (sent.UserAccountType, sent.PreprovisioningAllowed));
	}
}
