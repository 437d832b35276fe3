/*
 * Per-organization deletion summary mapping each section item to a count; the dictionary starts
 * empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class UserDeletingOrganizationSummaryUi
	  {
		    public int Id { get; set; }
		    public string OrganizationName { get; set; } = string.Empty;
		    public Dictionary<DeleteUserSectionItems, int> CountsSummary { get; set; } = new();
	  }
}
