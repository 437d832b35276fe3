/*
 * Adds a searchable-column list and a row offset to the paged table filter. Its copying
 * constructor strips '%' from both ends of the filter value.
 */
using TalleRex.Core.WebPortal.Dto.Common;
namespace TalleRex.Core.WebPortal.Dto.Shared;

public class DataQueryOptionsUi : TableSearchPagedFilter
{
    public string[] SearchableColumns { get; set; } = [];
    
    public DataQueryOptionsUi()
    {
    }
    /// <summary>
    /// SearchableColumns is not taken from filter and stays an empty array.
    /// </summary>
    public DataQueryOptionsUi(TableSearchPagedFilter filter)
    {
        OrderBy = filter.OrderBy;
        PageSize = filter.PageSize;
        PageIndex = filter.PageIndex;
        FilterColumn = filter.FilterColumn;
        // Removes every leading and trailing '%', so "%%abc%" becomes "abc"; a null value stays
        // null.
        FilterValue = filter.FilterValue?.TrimStart('%').TrimEnd('%');
    }

    /// <summary>
    /// Number of rows to skip. PageIndex 2 with PageSize 25 gives 50, and page index 0 starts at
    /// row 0.
    /// </summary>
    public int StartRow => PageIndex * PageSize;
}
