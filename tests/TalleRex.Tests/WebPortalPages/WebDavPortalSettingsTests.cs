using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>System settings (016), the WebDAV portal's ConnectWise panel: the ticket buckets offer the active statuses
/// of the chosen board, and a status held by one bucket is disabled in every other bucket.</summary>
public class WebDavPortalSettingsTests
{
	[Fact]
	public async Task AStatusTakenByOneBucket_IsDisabledInTheOthers()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (connectWise, fake) = ControllerFake.Create<IConnectWiseController>((name, _) => name switch
		{
			nameof(IConnectWiseController.GetBoards) => Task.FromResult<IEnumerable<ConnectWiseBoardsUi>>(
				[new() { Identifier = 5, Name = "Service" }, new() { Identifier = 6, Name = "Projects", IsProjectBoard = true }]),
			nameof(IConnectWiseController.GetPriorities) => Task.FromResult<IEnumerable<ConnectWisePriorityUi>>([]),
			nameof(IConnectWiseController.GetBoardStatuses) => Task.FromResult<IEnumerable<ConnectWiseBoardStatusUi>>(
				[new() { Name = "Open", SortOrder = 1 }, new() { Name = "Working", SortOrder = 2 }, new() { Name = "Retired", SortOrder = 3, Inactive = true }]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(connectWise);
		var model = new WebDavPortalSettingsModel { ShowConnectWiseTickets = true, NewTicketBoard = "service", BucketNew = ["Open"] };

		var cut = context.Render<WebDavSettings>(p => p.Add(x => x.Model, model));
		cut.WaitForAssertion(() => Assert.Equal(6, cut.FindComponents<Select2<Select2Item, string>>().Count));
		Assert.Equal(5, Assert.Single(fake.Calls, c => c.Name == nameof(IConnectWiseController.GetBoardStatuses)).Args[0]);
		Select2Item[] Bucket(int index) => cut.FindComponents<Select2<Select2Item, string>>()[index].Instance.Items!;
		Assert.Equal(["Open", "Working"], Bucket(1).Select(i => i.Value));
		Assert.Equal([true, false], Bucket(1).Select(i => i.Disabled));
		Assert.Equal([false, false], Bucket(0).Select(i => i.Disabled));

		var inProgress = cut.FindComponents<Select2<Select2Item, string>>()[1];
		await cut.InvokeAsync(() => inProgress.Instance.SelectedValuesChanged.InvokeAsync(["Working"]));

		Assert.Equal(["Working"], model.BucketInProgress);
		Assert.Equal([false, true], Bucket(0).Select(i => i.Disabled));
		Assert.Equal([true, true], Bucket(4).Select(i => i.Disabled));
	}
}
