namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// One page of users with only the requested fields (field name to value) and the total count.
/// </summary>
public class OrganizationUserProjectionsPaged
{
    public int RecordsCount { get; set; }
    public Dictionary<string, object>[] PageUsers { get; set; }
}
