namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One page of the deleted users of an organization and the total count.
/// </summary>
public class OrganizationDeletedUsersPaged
{
    public int RecordsCount { get; set; }
    public OrganizationDeletedUser[] PageDeletedUsers { get; set; }
}
