using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The SOC approvals page: requests grouped into incidents by organization and ticket, the incidents
/// with the soonest expiring pending request first; bulk decisions go one id at a time and report
/// each failure.
/// </summary>
public class EmailActionApprovalsControllerTests
{
	private static readonly DateTime Now = new(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);

	private static EmailActionApprovalInfo Request(int id, int itemId, int? ticketId, EmailActionApprovalStatus status, int expiresInHours) =>
		new() { Id = id, ItemId = itemId, TicketId = ticketId, Status = status, CreatedDateUtc = Now.AddMinutes(id), ExpiresAtUtc = Now.AddHours(expiresInHours) };

	[Fact]
	public async Task Incidents_put_the_soonest_expiring_pending_one_first_and_bulk_decisions_report_each_failure()
	{
		var fakes = new OrganizationServiceFakes().On("GetEmailActionApprovals", new[]
		{
			Request(1, 10, 100, EmailActionApprovalStatus.Approved, 1),
			Request(2, 10, 100, EmailActionApprovalStatus.Pending, 8),
			Request(3, 20, null, EmailActionApprovalStatus.Pending, 2),
			Request(4, 20, null, EmailActionApprovalStatus.Pending, 30),
			Request(5, 30, 300, EmailActionApprovalStatus.Declined, 1),
		});
		fakes.Table["GetOrganization"] = args => (int)args[0] == 20 ? throw new InvalidOperationException("gone") : new Organization { Name = "Org" + args[0] };
		fakes.Table["ListSocIncidentActionRequests"] = args => new SocIncidentActionRequests { TicketUrl = "https://psa/" + args[1] };

		var controller = new EmailActionApprovalsController(fakes.Provider, null!);
		var incidents = await controller.GetIncidents(true);

		// Org 20's pending request expires first; org 30 has nothing pending and comes last.
		Assert.Equal([20, 10, 30], incidents.Select(i => i.ItemId));
		// Requests without a ticket are one incident of their organization, without a name when its lookup failed.
		Assert.Equal([3, 4], incidents[0].Requests.Select(r => r.Id));
		Assert.Null(incidents[0].OrganizationName);
		Assert.Null(incidents[0].TicketUrl);
		// Within an incident: pending before decided.
		Assert.Equal([2, 1], incidents[1].Requests.Select(r => r.Id));
		Assert.Equal(("Org10", "https://psa/100"), (incidents[1].OrganizationName, incidents[1].TicketUrl));
		// One organization lookup per organization.
		Assert.Equal(3, fakes.Calls.Count(c => c.Name == "GetOrganization"));

		// A bulk decision decides each id once and reports the failed ones.
		fakes.Table["DeclineEmailActionRequest"] = args => (int)args[0] == 6 ? throw new InvalidOperationException("already decided") : new EmailActionApprovalInfo();
		var result = await controller.DeclineMany([5, 6, 5, 7], null!);

		Assert.Equal([5, 7], result.Decided);
		var failed = Assert.Single(result.Failed);
		Assert.Equal((6, "already decided"), (failed.Id, failed.Error));
		// A null comment goes as an empty one.
		Assert.All(fakes.Calls.Where(c => c.Name == "DeclineEmailActionRequest"), c => Assert.Equal("", c.Args[1]));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "ApproveEmailActionRequest");

		// More than 100 distinct ids: nothing is decided.
		await Assert.ThrowsAsync<ArgumentException>(() => controller.ApproveMany(Enumerable.Range(1, 101).ToArray(), "ok"));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "ApproveEmailActionRequest");
	}
}
