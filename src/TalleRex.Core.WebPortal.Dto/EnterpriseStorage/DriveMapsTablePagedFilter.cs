/*
 * Paged table search filter narrowed to one organization item by its id.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class DriveMapsTablePagedFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
}
