using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TemplatesIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.WindowsAutopilotTemplates.Index;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Windows Autopilot templates (016): only a custom template offers deletion, and a deletion that the server
/// declines shows a warning, not success, and leaves the list as it was.</summary>
public class WindowsAutopilotTemplatesTests
{
	[Fact]
	public async Task OnlyCustomTemplatesDelete_AndADeclinedDeleteWarns()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetWindowsAutopilotTemplates) => Task.FromResult<WindowsAutopilotTemplateUi[]?>(
			[
				new WindowsAutopilotTemplateUi { Id = 1, Name = "Built-in", Type = WindowsAutopilotTemplateTypeUi.Default },
				new WindowsAutopilotTemplateUi { Id = 2, Name = "Kiosk", Type = WindowsAutopilotTemplateTypeUi.Custom }
			]),
			nameof(IDevicesController.RemoveWindowsAutopilotTemplate) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);

		var cut = context.Render<TemplatesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("Kiosk", cut.Markup));
		var deletes = cut.FindAll("a").Where(a => a.InnerHtml.Contains("fa-trash-alt")).ToList();
		var delete = Assert.Single(deletes);
		Assert.Contains("Kiosk", delete.Closest("tr")!.TextContent);
		int loads = fake.Calls.Count;
		await delete.ClickAsync(new());

		Assert.Equal(2, Assert.Single(fake.Calls, c => c.Name == nameof(IDevicesController.RemoveWindowsAutopilotTemplate)).Args[1]);
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Contains("warning", toasts);
		Assert.DoesNotContain("success", toasts);
		Assert.Equal(loads + 1, fake.Calls.Count);
	}
}
