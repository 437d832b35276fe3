namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The statistics of one organization of a list.
/// </summary>
public class OrganizationStatisticsByOrg
{
    public int ItemId { get; set; }
    public OrganizationStatistics Statistics { get; set; }
}
