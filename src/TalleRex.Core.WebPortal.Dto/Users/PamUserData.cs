/*
 * Bundles the service, current request, active group access, eligible roles and groups, requested
 * role and group entries, and pending requests for one user; every member is null until assigned.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PamUserData
	  {
		    public PamService PAMService { get; set; }
		    public PamRequest Request { get; set; }
		    public List<PamUserDataGroup> GroupsActiveAccess { get; set; }
		    public UserPimEligibleRoleUi[] UserEligibleRoles { get; set; }
		    public UserPimEligibleGroupUi[] UserEligibleGroups { get; set; }
		    public PamRequestEntraRoleUi[] RequestEntraRoles { get; set; }
		    public PamRequestEntraGroupUi[] RequestEntraGroups { get; set; }
		    public PamRequest[] PendingRequests { get; set; }
	  }
}
