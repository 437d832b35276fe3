using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's mapping of ConnectWise tickets to the ticket pages' DTOs.</summary>
public class ConnectWiseTicketsHelperTests
{
	private static readonly TicketStatusBuckets Buckets = new()
	{
		ClosedNames = ["Completed"],
		ScheduledNames = ["Scheduled"],
		WaitingNames = ["Waiting on client"],
		NewNames = ["New (portal)"],
	};

	[Fact]
	public void Ticket_MapsToTheSummaryShape()
	{
		var cw = new ConnectWiseApiTicket
		{
			Id = 7, Summary = "Printer", Status = new() { Name = " waiting ON client " }, PriorityName = "2 - High",
			Board = new() { Name = "Help desk" }, Resources = ["  ", "Jane van Doe"], DateEntered = new DateTimeOffset(2024, 5, 1, 9, 0, 0, TimeSpan.Zero),
		};

		TicketUi ui = ConnectWiseTicketsHelper.MapTicket(cw, Buckets)!;

		Assert.Equal((7, "Printer", TicketStatusUi.Waiting, TicketPriorityUi.High, "Help desk"), (ui.Id, ui.Summary, ui.Status, ui.Priority, ui.Board));
		Assert.Equal(("Jane van Doe", "JD"), (ui.AssignedTo!.Name, ui.AssignedTo.Initials));
		Assert.Equal(cw.DateEntered, ui.UpdatedAt);
	}

	[Theory]
	[InlineData("Completed", false, TicketStatusUi.Closed)]
	[InlineData("Scheduled", true, TicketStatusUi.Closed)]
	[InlineData("Scheduled", false, TicketStatusUi.Scheduled)]
	[InlineData("New (portal)", false, TicketStatusUi.New)]
	[InlineData("Tenant custom", false, TicketStatusUi.InProgress)]
	public void Status_ClosedWinsThenTheBuckets_ElseInProgress(string name, bool isClosed, TicketStatusUi expected)
	{
		Assert.Equal(expected, ConnectWiseTicketsHelper.MapStatus(name, isClosed, Buckets));
	}

	[Theory]
	[InlineData("1 - Critical (high impact)", TicketPriorityUi.Critical)]
	[InlineData("P2", TicketPriorityUi.High)]
	[InlineData("4 - Low", TicketPriorityUi.Low)]
	[InlineData("Whenever", TicketPriorityUi.Medium)]
	[InlineData(null, TicketPriorityUi.Medium)]
	public void Priority_MatchesTheWellKnownTokens(string? name, TicketPriorityUi expected)
	{
		Assert.Equal(expected, ConnectWiseTicketsHelper.MapPriority(name));
	}

	[Fact]
	public void Detail_EarliestDiscussionNoteOpensTheTicket_AndOtherNotesTakeTheirAuthorsRole()
	{
		var t0 = new DateTimeOffset(2024, 5, 1, 9, 0, 0, TimeSpan.Zero);
		var opener = new ConnectWiseApiTicketNote { Id = 1, Text = "It is broken", MarkAsDiscussion = true, DateCreated = t0 };
		var bundle = new ConnectWiseApiCustomerTicket
		{
			Ticket = new ConnectWiseApiTicket { Id = 7 },
			IsEscalated = true,
			Notes =
			[
				new() { Id = 2, Text = "Later", MarkAsDiscussion = true, DateCreated = t0.AddHours(1), ContactName = "Bob" },
				opener,
				new() { Id = 3, Text = "On it", MemberName = "Jane" },
				new() { Id = 4, Text = "Fixed", MarkAsResolution = true, ContactName = "Bob" },
			],
		};

		TicketUi ui = ConnectWiseTicketsHelper.MapDetail(bundle, Buckets)!;

		Assert.Equal("It is broken", ui.Description);
		Assert.True(ui.Escalated);
		Assert.Equal(
			[(2, ActivityItemTypeUi.Note, ActivityRoleUi.Customer, "Bob"), (1, ActivityItemTypeUi.TicketOpened, ActivityRoleUi.System, ""),
			 (3, ActivityItemTypeUi.Note, ActivityRoleUi.Technician, "Jane"), (4, ActivityItemTypeUi.Resolution, ActivityRoleUi.System, "Bob")],
			ui.Activity.Select(a => (a.Id, a.Type, a.Role, a.Author)));
	}

	[Fact]
	public void Detail_ScheduleIsTheSoonestUpcomingRow_ElseTheLatestPastOne()
	{
		var now = DateTimeOffset.UtcNow;
		ConnectWiseScheduleEntry Row(double hours, string tech) => new() { DateStart = now.AddHours(hours), MemberIdentifier = tech };
		TicketScheduleUi? Pick(params ConnectWiseScheduleEntry[] rows) => ConnectWiseTicketsHelper.MapDetail(
			new ConnectWiseApiCustomerTicket { Ticket = new(), Schedules = [.. rows] }, Buckets)!.Schedule;

		Assert.Equal("soon", Pick(Row(48, "later"), Row(-0.5, "soon"), Row(-30, "past")).Tech);
		Assert.Equal("recent", Pick(Row(-50, "old"), Row(-5, "recent")).Tech);
		Assert.Equal(("", null), (Pick(new ConnectWiseScheduleEntry { MemberIdentifier = "x" })!.Start, Pick(new ConnectWiseScheduleEntry())!.Date));
	}
}
