
/*
 * Carries a peer's new password, its confirmation and the owner id.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class UserPeerChangePasswordModel
	  {
		    public string? Password { get; set; }

		    public string? PasswordConfirmation { get; set; }

		    public int OwnerId { get; set; }
	  }
}
