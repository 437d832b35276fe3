namespace TalleRex.EnterpriseServer.Base.Users.PeerRoles;

/// <summary>
/// A peer role as offered on the peer form, with the level it applies at.
/// </summary>
public class PeerRoleTiny
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int OwnerUserId { get; set; }
    public bool Inheritable { get; set; }
    public bool IsServerAdminLevel { get; set; }
    public bool IsPartnerOrganizationLevel { get; set; }
    public int? SystemRole { get; set; }
}
