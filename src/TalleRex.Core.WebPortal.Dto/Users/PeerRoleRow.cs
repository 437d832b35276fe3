/*
 * A role listing row with owner, user count and sharing flags; IsSystem is derived and true
 * whenever SystemRole holds any value, including 0, so setting SystemRole is the only way to mark
 * it.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRoleRow
	  {
		    public int Id { get; set; }
		    public int OwnerUserId { get; set; }
		    public string Name { get; set; }
		    public int UsersCount { get; set; }
		    public bool Inheritable { get; set; }
		    public bool IsUsedByOwnerDirectCustomers { get; set; }
		    public bool IsResharedByMe { get; set; }
		    public bool IsUsedByMyResharedCustomers { get; set; }
		    public bool IsResharedByDescendantResellers { get; set; }
		    public int? SystemRole { get; set; }
		    public bool IsSystem => SystemRole is not null;
	  }
}
