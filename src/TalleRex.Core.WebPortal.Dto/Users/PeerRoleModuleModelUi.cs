/*
 * Adds a display name, view, edit, delete and create flags, and a permission type to the base
 * module entry.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRoleModuleModelUi : PeerRoleModuleUi
	  {
		    public string DisplayName { get; set; }
		    public bool AllowView { get; set; }
		    public bool AllowEdit { get; set; }
		    public bool AllowDelete { get; set; }
		    public bool AllowCreate { get; set; }
		    public PeerPermTypeUi PermType { get; set; }
	  }
}
