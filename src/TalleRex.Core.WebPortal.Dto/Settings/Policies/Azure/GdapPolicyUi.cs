using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// A named GDAP (granular delegated admin) policy: the roles asked of a customer, the security groups
/// they are assigned to, the relationship's duration in days (at most 730) and the partner's name.
/// </summary>
public class GdapPolicyUi : PolicyUiBase
{
    public string PolicyName { get; set; }
    public bool IsDefault { get; set; }
    public string[] RoleDefinitionsIds { get; set; } = [];
    public List<GdapAccessAssignmentUi> AccessAssignments { get; set; } = [];
    public int Duration { get; set; }
    public string PartnerName { get; set; }
}
