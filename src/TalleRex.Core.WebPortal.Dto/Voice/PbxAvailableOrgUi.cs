/*
 * Pairs an organization item id with its name; Name defaults to empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxAvailableOrgUi
	  {
		    public int OrgItemId { get; set; }
		    public string Name { get; set; } = string.Empty;
	  }
}
