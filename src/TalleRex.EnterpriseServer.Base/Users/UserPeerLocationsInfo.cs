namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The locations a peer may work with: all of them, or the listed ids.
/// </summary>
public class UserPeerLocationsInfo
{
    public int UserId { get; set; }
    public bool AllLocations { get; set; }
    public int[] LocationIds { get; set; }
}
