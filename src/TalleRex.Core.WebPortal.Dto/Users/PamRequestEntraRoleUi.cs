/*
 * Ties a role id to the privileged-access request PamRequestId, keeping DisplayNameHistory and
 * RequiredAuthenticationHistory alongside an optional end time.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PamRequestEntraRoleUi
	  {
		    public int Id { get; set; }

		    public int PamRequestId { get; set; }

		    public string? RoleId { get; set; } = null;
		    public string? DisplayNameHistory { get; set; } = null;
		    public bool RequiredAuthenticationHistory { get; set; } = false;

		    public DateTimeOffset? EndDateTime { get; set; }
	  }
}
