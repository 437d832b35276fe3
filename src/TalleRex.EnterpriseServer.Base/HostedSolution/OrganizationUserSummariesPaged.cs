namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// One page of user summaries and the total count.
/// </summary>
public class OrganizationUserSummariesPaged
{
    public int RecordsCount { get; set; }
    public OrganizationUserSummary[] PageUsers { get; set; }
}
