using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// What an access user can request and holds: the PAM service and its groups, the current and pending requests,
/// the groups with active access and the Entra roles and groups the user is eligible for or was granted.
/// </summary>
public class PrivilegedAccessManagementUserData
{
    public PAMServiceModel? PAMService { get; set; }
    public PrivilegedAccessManagementRequest Request { get; set; }
    public List<PrivilegedAccessManagementUserDataGroup>? GroupsActiveAccess { get; set; }
    public UserPimEligibleRole[] UserEligibleRoles { get; set; }
    public UserPimEligibleGroup[] UserEligibleGroups { get; set; }
    public PamRequestEntraRole[] RequestEntraRoles { get; set; }
    public PamRequestEntraGroup[] RequestEntraGroups { get; set; }
    public PrivilegedAccessManagementRequest[] PendingRequests { get; set; }
}
