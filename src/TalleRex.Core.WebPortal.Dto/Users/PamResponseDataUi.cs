/*
 * Reports whether the user has access, the request status and comment, and two separate
 * pending-request counts, TotalPendingCount and AllPendingCount.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PamResponseDataUi
	  {
		    public bool HasUserAccess { get; set; }
		    public PamRequestStatusUi AccessStatus { get; set; }
		    public string? Comment { get; set; }
		    public int TotalPendingCount { get; set; }
		    public int AllPendingCount { get; set; }
	  }
}
