/*
 * Extends the shared paged table search filter with an organization item id and an edit URL value.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EODListTablePagedFilter : TableSearchPagedFilter
    {
        public int OrgItemId { get; set; }
        public string EditUrlValue { get; set; }
    }
}
