using System.Linq.Expressions;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using ScheduledTasksIndex = TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.Index;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The scheduled tasks list: a row of a nested space links to that row's own space and user, not to the
/// page's.</summary>
public class ScheduledTasksIndexTests
{
	/// <summary>The client's scheduled tasks proxy is also cancellable; the list asks for its pages through that side.</summary>
	public interface ICancellableScheduledTasks : IScheduledTasksController, ICancellableProxy<IScheduledTasksController>;

	[Fact]
	public async Task ANestedSpacesRow_LinksToItsOwnSpaceAndUser()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Delete));
		ICancellableScheduledTasks tasks = null!;
		(tasks, _) = ControllerFake.Create<ICancellableScheduledTasks>((name, args) => name switch
		{
			nameof(IScheduledTasksController.GetScheduledTasks) => Task.FromResult(new TablePagedDataUi<ScheduledTaskRow>
			{
				Total = 1,
				Data = [new() { ScheduleId = 4, ScheduleName = "Nightly", PackageId = 9, PackageName = "Child space", UserId = 8, Username = "child" }]
			}),
			nameof(ICancellableScheduledTasks.Cancellable) => ((LambdaExpression)args[0]!).Compile().DynamicInvoke(tasks),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton<IScheduledTasksController>(tasks);

		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/account/scheduled-tasks/index?userId=7&packageId=2");
		var cut = context.Render<ScheduledTasksIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Child space", cut.Markup));
		var space = cut.FindAll("a.scheduled-task-link").Single(a => a.TextContent == "Child space").GetAttribute("href")!;
		var user = cut.FindAll("a.scheduled-task-link").Single(a => a.TextContent == "child").GetAttribute("href")!;
		Assert.Contains("packageId=9", space);
		Assert.Contains("userId=8", space);
		Assert.Contains("userId=8", user);
	}
}
