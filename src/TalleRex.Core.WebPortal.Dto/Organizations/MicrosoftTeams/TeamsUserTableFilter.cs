/*
 * Filter for the paged Teams user table. It adds the organization item id and a display name to
 * the base paged search.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams
{
    public sealed class TeamsUserTableFilter : TableSearchPagedFilter
    {
        public int OrgItemId { get; set; }

        public string DisplayName { get; set; }
    }
}
