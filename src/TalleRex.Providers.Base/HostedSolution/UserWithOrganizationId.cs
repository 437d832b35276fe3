namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A user's login name together with the organization it belongs to, for lookups across organizations.
/// </summary>
public class UserWithOrganizationId
{
    public string LoginName { get; set; }
    public string OrganizationId { get; set; }
}
