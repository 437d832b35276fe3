/*
 * Base module entry for a peer role, locating a page and control with an integer access type; Page
 * defaults to empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRoleModuleUi
	  {
		    public int Id { get; set; }
		    public int PeerRoleId { get; set; }
		    public string Control { get; set; }
		    public string Page { get; set; } = string.Empty;
		    public int AccessType { get; set; }
		    public string PageControlName { get; set; }
	  }
}
