namespace TalleRex.EnterpriseServer.Base.Users.PeerRoles;

/// <summary>
/// A peer role as listed to its owner: how many peers use it and how it is shared down the reseller tree.
/// </summary>
public class PeerRoleViewTiny
{
    public int Id { get; set; }
    public int OwnerUserId { get; set; }
    public string Name { get; set; }
    public int PeersCount { get; set; }
    public bool Inheritable { get; set; }
    public bool IsUsedByOwnerDirectCustomers { get; set; }
    public bool IsResharedByMe { get; set; }
    public bool IsUsedByMyResharedCustomers { get; set; }
    public bool IsResharedByDescendantResellers { get; set; }
    public int? SystemRole { get; set; }
}
