using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's scheduled tasks widget (053): it shows only the counters its settings turn on, the
/// completed count leading to the space's successful tasks and the failed count to its failed ones.</summary>
public class ScheduledTasksWidgetTests
{
	[Fact]
	public async Task EachShownCounter_LeadsToItsTasks_AndHiddenOnesAreLeftOut()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (tasks, fake) = ControllerFake.Create<IScheduledTasksController>((name, _) =>
			name == nameof(IScheduledTasksController.GetScheduledTasksCount)
				? Task.FromResult(new ScheduledTasksCountResultUi { Total = 9, Running = 1, Failed = 3, Completed = 5 })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(tasks);
		var settings = new WidgetSettingsUi { ScheduledTasksSettings = new ScheduledTasksSettingsUi { ShowCompleted = true, ShowFailed = true } };

		var cut = context.Render<ScheduledTasks>(p => p
			.Add(x => x.UserId, 7).Add(x => x.PackageId, 2).Add(x => x.Settings, settings)
			.Add(x => x.OptionTypes, typeof(ScheduledTasksSettingsUi)).Add(x => x.SettingsPropertyName, nameof(WidgetSettingsUi.ScheduledTasksSettings)));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("a.scheduled-tasks-status").Count));
		var links = cut.FindAll("a.scheduled-tasks-status").ToDictionary(a => a.QuerySelector(".scheduled-tasks-status__info-status")!.TextContent.Trim());
		Assert.Equal("5", links["Completed"].QuerySelector(".scheduled-tasks-status__info-text")!.TextContent.Trim());
		Assert.Contains("status=Success", links["Completed"].GetAttribute("href"));
		Assert.Equal("3", links["Failed"].QuerySelector(".scheduled-tasks-status__info-text")!.TextContent.Trim());
		Assert.Contains("status=Error", links["Failed"].GetAttribute("href"));
		Assert.Empty(cut.FindAll(".scheduled-tasks-total"));
		Assert.Equal([7, 2], fake.Calls.Single().Args);
	}
}
