/*
 * An active group access entry with its id, display name and an integer TimeToLeave.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PamUserDataGroup
	  {
		    public int GroupId { get; set; }
		    public string DisplayName { get; set; } = string.Empty;
		    public int TimeToLeave { get; set; }
	  }
}
