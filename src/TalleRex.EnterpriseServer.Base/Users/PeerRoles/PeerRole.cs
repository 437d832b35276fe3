namespace TalleRex.EnterpriseServer.Base.Users.PeerRoles;

/// <summary>
/// A named set of module permissions that an owner hands to its peers; SystemRole is set for built-in roles.
/// </summary>
public class PeerRole
{
    public int Id { get; set; }
    public int OwnerUserId { get; set; }
    public string Name { get; set; }
    public bool Inheritable { get; set; }
    public int? SystemRole { get; set; }
    public PeerRoleModule[] PeerRoleModules { get; set; }
}
