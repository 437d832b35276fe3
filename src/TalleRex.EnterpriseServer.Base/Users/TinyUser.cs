namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The few facts about a user needed to place it in the account tree: id, role, name and whether it is a peer.
/// </summary>
public class TinyUser : ITinyUser
{
    public int UserId { get; set; }
    public UserRole Role { get; set; }
    public string UserName { get; set; }
    public bool IsPeer { get; set; }
}
