/*
 * Paged table search filter for Exchange accounts, scoped by organization item id.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class ExchangeAccountTablePagedFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
}
