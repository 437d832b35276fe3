using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ConnectWise;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The SLA details dialog of the home page (part 053): opened for a list of tickets, it pages through the ids
/// itself, asks the server for the first page's ids only (as page 0, without the dates, which the ids replace), and
/// counts the whole list in its pager.</summary>
public class SlaDetailsModalTests
{
	[Fact]
	public async Task OpenedForTickets_TheFirstPageOfIdsIsAskedForWithoutDates()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		TablePagedDataUi<SlaModelUi>? answered = null;
		var (connectWise, fake) = ControllerFake.Create<IConnectWiseController>((name, args) => name switch
		{
			nameof(IConnectWiseController.GetSlaTicketDetails) => Task.FromResult(answered = new TablePagedDataUi<SlaModelUi>
			{
				Data = ((SlaTicketDetailsRequestModel)args[0]!).TicketIds!.Select(id => new SlaModelUi { Id = $"{id}", Summary = $"Ticket {id}", SLAScore = 1 }).ToArray(),
				Total = 3
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(connectWise);
		var ids = Enumerable.Range(101, 25).ToList();

		var cut = context.Render<SlaDetailsModal>(p => p.Add(x => x.UserId, 1));
		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new OnOpenSlaDetails
		{
			Owner = "ann", Type = "Resolved", TicketIds = ids, DateFrom = new DateTime(2026, 11, 1), DateTo = new DateTime(2026, 12, 1)
		}));

		cut.WaitForAssertion(() => Assert.Contains("Ticket 101", cut.Markup));
		var request = (SlaTicketDetailsRequestModel)Assert.Single(fake.Calls).Args[0]!;
		Assert.InRange(request.PageSize, 1, 24);
		Assert.Equal(ids.Take(request.PageSize), request.TicketIds!);
		Assert.Equal((0, "ann", "Resolved"), (request.Page, request.Owner, request.Type));
		Assert.Null(request.DateFrom);
		Assert.Null(request.DateTo);
		Assert.Equal(25, answered!.Total);
	}
}
