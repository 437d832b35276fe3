namespace TalleRex.EnterpriseServer.Base.Users.PeerRoles;

/// <summary>
/// The built-in peer roles, the values stored in a peer role's SystemRole (the client pages name 1 the admin
/// system role and 3 the customer one).
/// </summary>
public enum SystemPeerRole
{
    Administrator = 1,
    Reseller = 2,
    Client = 3
}
