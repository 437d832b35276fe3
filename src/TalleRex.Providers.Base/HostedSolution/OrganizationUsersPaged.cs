namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One page of organization users and the total count.
/// </summary>
public class OrganizationUsersPaged
{
    public int RecordsCount { get; set; }
    public OrganizationUser[] PageUsers { get; set; }
}
