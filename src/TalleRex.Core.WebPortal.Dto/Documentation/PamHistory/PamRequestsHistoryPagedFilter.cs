/*
 * Extends TableSearchPagedFilter with status, current status, customer and request type ids and an
 * optional date range for the request history table.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public class PamRequestsHistoryPagedFilter : TableSearchPagedFilter
{
    /// <summary>
    /// The id filters are plain ints, so they hold 0 when a caller leaves them unset.
    /// </summary>
    public int AccessStatusId { get; set; }
    public int CurrentAccessStatusId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public int CustomerId { get; set; }
    public int RequestTypeId { get; set; }
}
