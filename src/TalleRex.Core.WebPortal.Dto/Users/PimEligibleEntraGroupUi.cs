/*
 * Maps an organization item to an eligible group by string id and display name.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PimEligibleEntraGroupUi
	  {
		    public int Id { get; set; }
		    public int OrgItemId { get; set; }
		    public string GroupId { get; set; }
		    public string GroupDisplayName { get; set; }
	  }
}
