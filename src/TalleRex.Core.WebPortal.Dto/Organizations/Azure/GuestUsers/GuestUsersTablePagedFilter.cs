/*
 * Extends the shared paged table search filter with an organization item id and a no-login filter.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers
{
    public class GuestUsersTablePagedFilter : TableSearchPagedFilter
    {
        public int OrgItemId { get; set; }
        public NoLoginFilterUi NoLoginFilter { get; set; }
    }
}
