namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A user of an organization and when its directory entry last changed.
/// </summary>
public class OrganizationUserWhenChanged
{
    public string SamAccountName { get; set; }
    public DateTime WhenChanged { get; set; }
}
