/*
 * A policy extending PolicyUiBase that adds only the grid page size.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class DisplayPolicyUi : PolicyUiBase
	  {
		    public int GridItemsPerPage { get; set; }
	  }
}
