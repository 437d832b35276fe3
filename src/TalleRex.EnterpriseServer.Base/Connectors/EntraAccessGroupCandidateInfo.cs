namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// An Entra group and, if it cannot be an access group, why.
/// </summary>
public class EntraAccessGroupCandidateInfo
{
    public string? GroupId { get; set; }
    public string? DisplayName { get; set; }
    public EntraAccessGroupUnusableReason UnusableReason { get; set; }
}
