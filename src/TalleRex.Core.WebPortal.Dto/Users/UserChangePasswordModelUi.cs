

/*
 * Carries a new password and its confirmation for a user.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public sealed class UserChangePasswordModelUi
	  {
		    public string Password { get; set; }

		    public string PasswordConfirmation { get; set; }
	  }
}
