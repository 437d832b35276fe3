using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The send-report page of a report task (part 065): a report sent now goes to the send-now groups, while the
/// send button waits for the send to end, and the schedule keeps its own groups for its next save.</summary>
public class RunSendReportTaskTests
{
	[Fact]
	public async Task ASendNow_DisablesTheSendButtonUntilItEnds_AndTheScheduleKeepsItsGroups()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var confirm = context.JSInterop.Setup<bool>("swalFire", _ => true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<NotificationGroupsSelector>();
		var sending = new TaskCompletionSource();
		int[]? sentGroups = null;
		var (controller, fake) = ControllerFake.Create<IRunSendReportTaskController>((name, args) => name switch
		{
			nameof(IRunSendReportTaskController.GetModel) => Task.FromResult(new RunSendReportTaskUiModel
			{
				EnableSchedule = true, NotificationGroupIds = [3], MaxExecutionTimeInSeconds = 3600,
				Schedule = ScheduleTypeUi.Daily
			}),
			nameof(IRunSendReportTaskController.SendNow) => Send((RunSendReportTaskUiModel)args[0]!),
			nameof(IRunSendReportTaskController.SaveSchedule) => Task.FromResult((RunSendReportTaskUiModel)args[0]!),
			_ => throw new InvalidOperationException(name)
		});
		Task Send(RunSendReportTaskUiModel model)
		{
			sentGroups = model.NotificationGroupIds;
			return sending.Task;
		}
		context.Services.AddSingleton(controller);

		var cut = context.Render<RunSendReportTask>(p => p.Add(x => x.TaskId, "SEND_REPORT").Add(x => x.ReportTaskName, "Report"));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindComponents<Stub<NotificationGroupsSelector>>().Count));
		var sendNowGroups = cut.FindComponents<Stub<NotificationGroupsSelector>>()[0];
		await cut.InvokeAsync(() => sendNowGroups.Instance.Parameters.Get(x => x.SelectedValuesChanged).InvokeAsync([7]));
		var send = cut.FindAll("button").Single(b => b.TextContent.Trim() == "SendNow");
		var click = send.ClickAsync(new());
		confirm.SetResult(true);

		cut.WaitForAssertion(() => Assert.Equal([7], sentGroups));
		Assert.True(cut.FindAll("button").Single(b => b.TextContent.Trim() == "SendNow").HasAttribute("disabled"));
		sending.SetResult();
		await click;
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRunSendReportTaskController.SaveSchedule)));
		var saved = (RunSendReportTaskUiModel)fake.Calls.Single(c => c.Name == nameof(IRunSendReportTaskController.SaveSchedule)).Args[0]!;
		Assert.Equal([3], saved.NotificationGroupIds);
	}
}
