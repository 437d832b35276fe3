/*
 * Adds a name filter and an optional modification date range to the paging fields inherited from
 * TablePagedFilter; either date bound may be null.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Documents;

public class DocumentsTablePagedFilter : TablePagedFilter
{
    public string Name { get; set; } = string.Empty;
    public DateTimeOffset? ModifiedStartDate { get; set; }
    public DateTimeOffset? ModifiedEndDate { get; set; }
}
