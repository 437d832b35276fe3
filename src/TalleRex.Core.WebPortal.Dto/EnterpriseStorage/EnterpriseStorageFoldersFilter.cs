/*
 * Paged table search filter for storage folders, scoped by organization item id.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class EnterpriseStorageFoldersFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
}
