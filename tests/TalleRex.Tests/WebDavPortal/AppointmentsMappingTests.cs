using TalleRex.Core.WebDavPortal.Dto.Appointments;
using TalleRex.Core.WebDavPortal.Server.Controllers;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The booking page loads slots only for an Active link, so a found invitation must reach it as Active.</summary>
public class AppointmentsMappingTests
{
	[Fact]
	public void FoundInvitation_IsActive_MissingOne_IsNotFound()
	{
		Assert.Equal(AppointmentLinkStateUi.Active, AppointmentsController.Map(new SchedulingInvitation { LinkState = SchedulingInvitationLinkState.Found }).LinkState);
		Assert.Equal(AppointmentLinkStateUi.NotFound, AppointmentsController.Map(null).LinkState);
	}

	[Fact]
	public void LimitReached_IsPassedOn()
	{
		Assert.Equal(AppointmentLinkStateUi.LimitReached, AppointmentsController.MapState(SchedulingInvitationLinkState.LimitReached));
	}
}
