/*
 * Carries an OTP setup secret and URL, both defaulting to empty strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class AuthOtpSetupUi
	  {
		    public string Secret { get; set; } = string.Empty;
		    public string Url { get; set; } = string.Empty;
	  }
}
