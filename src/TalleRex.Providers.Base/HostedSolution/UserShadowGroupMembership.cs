namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Whether a privileged-access identity is a member of a shadow group and, for a time-limited membership,
/// how long it has left.
/// </summary>
public class UserShadowGroupMembership
{
    public bool IsMember { get; set; }
    public int? TimeToLeave { get; set; }
}
