using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using AutopilotIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Windows Autopilot profiles (066): a new profile may copy any profile but the default ones, offered by name
/// after "no parent"; a removal that the server refuses shows a warning, not success.</summary>
public class AutopilotProfilesIndexTests
{
	[Fact]
	public async Task ParentsLeaveOutDefaults_AndARefusedRemovalWarns()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		WindowsAutopilotTemplateUi[] templates =
		[
			new() { Id = 1, Name = "Base", Type = WindowsAutopilotTemplateTypeUi.Default },
			new() { Id = 2, Name = "Zeta", Type = WindowsAutopilotTemplateTypeUi.Custom },
			new() { Id = 3, Name = "Alpha", Type = WindowsAutopilotTemplateTypeUi.Custom },
		];
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetWindowsAutopilotTemplates) => Task.FromResult<WindowsAutopilotTemplateUi[]?>(templates),
			nameof(IDevicesController.RemoveWindowsAutopilotTemplate) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2");
		var cut = context.Render<AutopilotIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Zeta", cut.Markup));
		Assert.Equal([null, 3, 2], cut.FindComponent<Dropdown<int?>>().Instance.Items.Select(i => i.Key));

		cut.FindAll("[title=DeleteButton]")[0].Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.RemoveWindowsAutopilotTemplate)));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Contains("warning", toasts);
		Assert.DoesNotContain("success", toasts);
	}
}
