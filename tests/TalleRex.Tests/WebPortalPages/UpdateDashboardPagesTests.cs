using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Update dashboard (part 016): the long-time tasks panel loads the active scheduled tasks when it starts,
/// and its pause asks the server to pause them.</summary>
public class UpdateDashboardPagesTests : BunitContext
{
	private readonly List<string> _calls;

	public UpdateDashboardPagesTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
		Services.AddSingleton(new CommonJS(JSInterop.JSRuntime));
		var controller = DispatchProxy.Create<IRunningTasksController, RecordingController>();
		_calls = ((RecordingController)(object)controller).Calls;
		Services.AddSingleton(controller);
	}

	[Fact]
	public async Task PausingAsksTheServerToPauseTheScheduledTasks()
	{
		var cut = Render<LongTimeTasks>(p => p.Add(x => x.Visible, false));

		await cut.InvokeAsync(cut.Instance.PauseLongTimeTasks);

		Assert.Equal([nameof(IRunningTasksController.GetActiveScheduledTasks), nameof(IRunningTasksController.PauseScheduledTasksTasks)], _calls);
	}

	/// <summary>Records the calls; no task is running.</summary>
	public class RecordingController : DispatchProxy
	{
		public List<string> Calls { get; } = [];

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			Calls.Add(targetMethod!.Name);
			return targetMethod.Name switch
			{
				nameof(IRunningTasksController.GetActiveScheduledTasks) => Task.FromResult(Array.Empty<BackgroundTaskUi>()),
				nameof(IRunningTasksController.PauseScheduledTasksTasks) => Task.CompletedTask,
				_ => throw new InvalidOperationException(targetMethod.Name)
			};
		}
	}
}
