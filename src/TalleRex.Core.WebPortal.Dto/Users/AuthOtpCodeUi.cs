/*
 * Holds a one-time code, possibly null, with its remaining validity in seconds.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class AuthOtpCodeUi
	  {
		    public string? Code { get; set; }
		    public int RemainingSeconds { get; set; }
	  }
}
