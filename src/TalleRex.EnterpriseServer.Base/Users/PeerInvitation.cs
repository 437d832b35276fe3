namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// An invitation sent to a peer: the code and when it was made and runs out.
/// </summary>
public class PeerInvitation
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string InviteCode { get; set; }
    public DateTime CreatedCode { get; set; }
    public DateTime? ExpiredCode { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string PrimaryPhone { get; set; }
    public string CustomerName { get; set; }
}
