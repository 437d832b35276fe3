using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Scheduling invitations reach the page with their ticket, status, link state and assigned technician.
/// </summary>
public class SchedulingInvitationsControllerTests
{
	[Fact]
	public async Task Invitations_keep_their_ticket_status_link_state_and_technician()
	{
		var fakes = new OrganizationServiceFakes().On("GetSchedulingInvitations", new[]
		{
			new SchedulingInvitation { SchedulingInvitationId = 3, TicketId = 40, Status = SchedulingInvitationStatus.Expired, AssignedTechnicianMemberId = "jdoe" },
			new SchedulingInvitation { SchedulingInvitationId = 4, TicketId = 41, LinkState = SchedulingInvitationLinkState.LimitReached }
		});

		var invitations = await new SchedulingInvitationsController(fakes.Provider, null!).GetSchedulingInvitations(6);

		Assert.Equal((40, SchedulingInvitationStatusUi.Expired, "jdoe"), (invitations[0].TicketId, invitations[0].Status, invitations[0].AssignedTechnicianMemberId));
		// The link state goes by value: the page's enum names no member.
		Assert.Equal([(int)SchedulingInvitationLinkState.Found, (int)SchedulingInvitationLinkState.LimitReached], invitations.Select(i => (int)i.LinkState));
	}
}
