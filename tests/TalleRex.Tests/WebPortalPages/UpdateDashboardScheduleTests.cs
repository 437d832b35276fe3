using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Update dashboard (016), the schedule panel: with no saved schedule every listed server is chosen, so the
/// schedule sent takes all of them with the dashboard's e-mails as the page holds them at the save, and once saved the
/// schedule can be removed.</summary>
public class UpdateDashboardScheduleTests
{
	[Fact]
	public async Task ANewScheduleTakesEveryServer_AndOnceSavedCanBeRemoved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (dashboard, fake) = ControllerFake.Create<IUpdateDashboardController>((name, _) => name switch
		{
			nameof(IUpdateDashboardController.GetSchedule) => Task.FromResult(new UpdateDashboardSchedule { ScheduleId = 0 }),
			nameof(IUpdateDashboardController.CreateOrUpdateSchedule) => Task.FromResult(31),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(dashboard);

		var cut = context.Render<SchedulePanel>(p => p
			.Add(x => x.Emails, "ops@contoso.test")
			.Add(x => x.Servers, [new ServerMachineUi { PrimaryServerId = 5, Components = [] }, new ServerMachineUi { PrimaryServerId = 6, Components = [] }]));
		cut.WaitForAssertion(() => Assert.Contains("AutoUpdateSchedule", cut.Markup));
		Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Trim() == "RemoveSchedule");
		// The page's addresses, edited after the panel loaded its schedule, are the ones sent.
		cut.Render(p => p.Add(x => x.Emails, "noc@contoso.test"));

		await cut.FindAll("button").First(b => b.TextContent.Trim() == "AutoUpdateSchedule").ClickAsync(new());

		var sent = (UpdateDashboardSchedule)Assert.Single(fake.Calls, c => c.Name == nameof(IUpdateDashboardController.CreateOrUpdateSchedule)).Args[0]!;
		Assert.Equal([5, 6], sent.Servers);
		Assert.Equal("noc@contoso.test", sent.Emails);
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("button"), b => b.TextContent.Trim() == "RemoveSchedule"));
	}
}
