/*
 * Narrows the paged, searchable filter from TableSearchPagedFilter to one user id and one action
 * id.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public class PamActionsHistoryPagedFilter : TableSearchPagedFilter
{
    public int UserId { get; set; }
    public int ActionId { get; set; }
}
