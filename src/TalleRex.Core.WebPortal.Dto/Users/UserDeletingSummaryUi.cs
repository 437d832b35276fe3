/*
 * Summarizes what deleting a user affects, with separate item-count dictionaries for
 * documentation, mail, databases and web plus one summary per organization; all collections start
 * empty, so a missing key means no count was recorded.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class UserDeletingSummaryUi
	  {
		    public int UserId { get; set; }
		    public Dictionary<DeleteUserSectionItems, int> DocumentationCountsSummary { get; set; } = new();
		    public Dictionary<DeleteUserSectionItems, int> MailCountsSummary { get; set; } = new();
		    public Dictionary<DeleteUserSectionItems, int> DatabasesCountsSummary { get; set; } = new();
		    public Dictionary<DeleteUserSectionItems, int> WebCountsSummary { get; set; } = new();
		    public List<UserDeletingOrganizationSummaryUi> OrganizationsCountsSummary { get; set; } = new();
	  }
}
