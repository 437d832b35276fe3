namespace TalleRex.EnterpriseServer.Base.Users;

public class PeerInvitationsPaged
{
    public int Count { get; set; }
    public PeerInvitation[] Items { get; set; }
}
