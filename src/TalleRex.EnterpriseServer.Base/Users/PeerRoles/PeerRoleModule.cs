namespace TalleRex.EnterpriseServer.Base.Users.PeerRoles;

/// <summary>
/// One page (and optional control) of a peer role with the access type granted on it.
/// </summary>
public class PeerRoleModule
{
    public int Id { get; set; }
    public int PeerRoleId { get; set; }
    public string Page { get; set; }
    public string Control { get; set; }
    public int AccessType { get; set; }
}
