namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One page of organizations and the count of all organizations matching the filter.
/// </summary>
public class OrganizationsPaged
{
    public int RecordsCount { get; set; }
    public Organization[] PageItems { get; set; }
}
