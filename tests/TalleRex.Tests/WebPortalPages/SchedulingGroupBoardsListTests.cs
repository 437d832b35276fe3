using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A scheduling group's ConnectWise boards (part 016): the list shows only the group's boards; adding the
/// boards picked in the selector hands on the group's ids joined with the known picked ones, without repeats, and
/// deleting the selected rows hands on the ids left.</summary>
public class SchedulingGroupBoardsListTests
{
	[Fact]
	public async Task AddingJoinsThePickedBoards_AndDeletingDropsTheSelectedRows()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		ConnectWiseBoardsUi[] boards = [new() { Identifier = 3, Name = "Help desk" }, new() { Identifier = 5, Name = "Projects", IsProjectBoard = true }, new() { Identifier = 7, Name = "Field" }];
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((name, _) => name == nameof(IConnectWiseController.GetBoards)
			? Task.FromResult<IEnumerable<ConnectWiseBoardsUi>>(boards)
			: throw new InvalidOperationException(name)).Controller);
		var handedOn = new List<int[]>();

		var cut = context.Render<BoardsList>(p => p.Add(x => x.UserId, 2).Add(x => x.ConnectWiseBoardsIds, [3])
			.Add(x => x.ConnectWiseBoardsIdsChanged, ids => handedOn.Add(ids)));
		var table = cut.FindComponent<SimpleTable<ConnectWiseBoardsUi>>();
		cut.WaitForAssertion(() => Assert.Contains("Help desk", table.Markup));
		Assert.DoesNotContain("Projects", table.Markup);
		Assert.True(cut.Find("button.btn-primary").HasAttribute("disabled"));

		await cut.InvokeAsync(() => cut.FindComponent<BoardsSelector>().Instance.SelectedValuesChanged.InvokeAsync([5, 3, 99]));
		await cut.Find("button.btn-primary").ClickAsync(new());
		Assert.Equal([3, 5], handedOn.Last());

		await cut.InvokeAsync(() => table.Instance.OnSelectedChanged.InvokeAsync([boards[0]]));
		await cut.Find("button.btn-danger").ClickAsync(new());
		Assert.Equal([5], handedOn.Last());
		Assert.Equal(2, handedOn.Count);
	}
}
