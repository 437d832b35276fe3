
/*
 * Compact role summary with ownership, inheritance and level flags; IsSystem is true exactly when
 * SystemRole is non-null.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRoleTinyUi
	  {
		    public int Id { get; set; }
		    public string Name { get; set; }
		    public int OwnerUserId { get; set; }
		    public bool Inheritable { get; set; }
		    public bool IsServerAdminLevel { get; set; }
		    public bool IsPartnerOrganizationLevel { get; set; }
		    public int? SystemRole { get; set; }
		    public bool IsSystem => SystemRole is not null;
	  }
}
