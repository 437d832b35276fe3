namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// One page of user summaries with the requested related data, and the total count.
/// </summary>
public class OrganizationUserIncludesPaged
{
    public int RecordsCount { get; set; }
    public OrganizationUserSummary[] PageUsers { get; set; }
}
