using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A notification group's scheduled tasks tab (part 052): each task of the group links to its editor with
/// the task's own space and schedule id.</summary>
public class NotificationGroupScheduledTasksTests
{
	[Fact]
	public async Task EachTaskLinksToItsEditorInItsOwnSpace()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<INotificationGroupsController>((name, _) => name switch
		{
			nameof(INotificationGroupsController.GetNotificationGroup) => Task.FromResult(new NotificationGroupUi { Name = "On call" }),
			nameof(INotificationGroupsController.GetNotificationGroupScheduledTasks) => Task.FromResult(new TablePagedDataUi<ScheduleInfoUi>
			{
				Data = [new() { ScheduleId = 31, PackageId = 5, ScheduleName = "Nightly" }], Total = 1
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/notification-groups/scheduled-tasks?id=8&userId=2");

		var cut = context.Render<NotificationGroupScheduledTasks>();

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));
		var link = cut.FindAll("tbody a").Single(a => a.TextContent.Contains("Nightly"));
		var expected = UrlInfo.BuildUrl(Control.ScheduledTasks_Edit, userId: 2, packageId: 5, queryParams: new() { { QueryParam.ScheduledTasks_ScheduleId, "31" } });
		Assert.Equal(expected, link.GetAttribute("href"));
	}
}
