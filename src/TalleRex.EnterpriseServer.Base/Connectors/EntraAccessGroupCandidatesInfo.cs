namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Entra groups that may serve as a connection's access group, or why none can be listed.
/// </summary>
public class EntraAccessGroupCandidatesInfo
{
    public EntraAccessGroupAvailability Availability { get; set; }
    public string? Message { get; set; }
    public List<EntraAccessGroupCandidateInfo>? Groups { get; set; }
}
