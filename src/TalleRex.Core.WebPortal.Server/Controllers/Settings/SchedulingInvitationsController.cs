/*
 * Exposes scheduling-invitation operations as authorized web API actions; each one forwards its
 * arguments to the SchedulingInvitations proxy from the base class and maps any returned objects
 * to UI types through WebMapper.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// Every action is a POST under api/Settings/SchedulingInvitations/{action}, and under
/// ApiController its int and bool parameters bind from the query string, not the body.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Settings/[controller]/[action]")]
public class SchedulingInvitationsController : ControllerBaseExt, ISchedulingInvitationsController
{
	public SchedulingInvitationsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
	{
	}

	[HttpPost]
	public async Task<SchedulingInvitationUi[]> GetSchedulingInvitations(int userId)
	{
		var invitations = await Proxies.SchedulingInvitations.GetSchedulingInvitationsAsync(userId);

		// Each returned invitation goes through the same mapper that TriggerAutoScheduling uses
		// for its single result.
		return invitations.ToArray(WebMapper.ToSchedulingInvitationUi);
	}
	[HttpPost]
	public async Task<SchedulingInvitationUi> TriggerAutoScheduling(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute)
	{
		var invitation = await Proxies.SchedulingInvitations.TriggerAutoSchedulingAsync(userId, ticketId, useSkillsetOverride, scheduleExecute);

		return WebMapper.ToSchedulingInvitationUi(invitation);
	}

	[HttpPost]
	public async Task CancelSchedulingInvitation(int userId, int invitationId)
	{
		// The action returns no payload once the proxy call completes.
		await Proxies.SchedulingInvitations.CancelSchedulingInvitationAsync(userId, invitationId);
	}
}
