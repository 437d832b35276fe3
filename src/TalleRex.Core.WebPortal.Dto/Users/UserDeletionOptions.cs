/*
 * Deletion options for a user, with optional organization id lists for two per-organization
 * choices.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class UserDeletionOptions
	  {
		    public int UserId { get; set; }
		    public int[]? OrgIdsForLeaveO365Users { get; set; }
		    public int[]? OrgIdsForRemovePartnerRelationship { get; set; }
	  }
}
