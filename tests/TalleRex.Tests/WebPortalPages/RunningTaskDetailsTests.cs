using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.RunningTasks;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The running task details page (part 052): a task found completed sends the user back at once, to the
/// return address only when it lies within the portal, otherwise to the user's task list.</summary>
public class RunningTaskDetailsTests
{
	[Theory]
	[InlineData("/account/space-statistics?userId=2", "http://localhost/account/space-statistics?userId=2")]
	[InlineData("https://elsewhere.test/phish", "http://localhost/account/running-tasks/index?userId=2")]
	public async Task ACompletedTask_LeavesForALocalReturnAddressOnly(string returnUrl, string expected)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (tasks, fake) = ControllerFake.Create<IRunningTasksController>((name, _) => name switch
		{
			nameof(IRunningTasksController.GetTaskLogRecords) => Task.FromResult(new BackgroundTaskAndLogRecordsUi { Task = new BackgroundTaskUi { Completed = true } }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(tasks);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/account/running-tasks/details?id=t-9&userId=2&returnUrl=" + Uri.EscapeDataString(returnUrl));

		var cut = context.Render<Details>();

		cut.WaitForAssertion(() => Assert.Equal(expected, navigation.Uri));
		Assert.Equal("t-9", fake.Calls[0].Args[0]);
	}
}
