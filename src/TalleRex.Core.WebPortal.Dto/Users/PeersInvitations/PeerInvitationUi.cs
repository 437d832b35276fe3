/*
 * One peer invitation, with user, contact and customer fields and the nullable created and expired
 * times of its code.
 */
namespace TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;

public class PeerInvitationUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string UserName { get; set; }
    public DateTime? CreatedCode { get; set; }
    public DateTime? ExpiredCode { get; set; }
    public string Email { get; set; }
    public string PrimaryPhone { get; set; }
    public string CustomerName { get; set; }
}
