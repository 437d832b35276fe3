using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The update dashboard's last installation log (part 016): nothing is fetched while the panel is
/// collapsed, each expand fetches the log again, and a failed fetch shows its error and no log.</summary>
public class UpdateDashboardLogsPanelTests
{
	[Fact]
	public async Task OnlyAnExpandFetchesTheLog_AndAFailedFetchShowsTheError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		int fetches = 0;
		var (controller, fake) = ControllerFake.Create<IUpdateDashboardController>((name, _) => name switch
		{
			nameof(IUpdateDashboardController.GetLastUpdateLog) => ++fetches == 1
				? Task.FromResult(Array.Empty<TaskLogDetailsUi>())
				: Task.FromException<TaskLogDetailsUi[]>(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<LogsPanel>();
		var panel = cut.FindComponent<CollapsedPanel>();
		Assert.Empty(fake.Calls);

		await cut.InvokeAsync(() => panel.Instance.CollapsedChanged.InvokeAsync(false));
		Assert.Single(fake.Calls);
		cut.WaitForAssertion(() => Assert.Empty(cut.FindComponents<Spinner>()));

		await cut.InvokeAsync(() => panel.Instance.CollapsedChanged.InvokeAsync(true));
		Assert.Single(fake.Calls);

		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await cut.InvokeAsync(() => panel.Instance.CollapsedChanged.InvokeAsync(false));
		Assert.Equal(2, fake.Calls.Count);
		Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]));
		Assert.Single(cut.FindComponents<Spinner>());
	}
}
