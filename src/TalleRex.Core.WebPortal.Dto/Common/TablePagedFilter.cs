namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// Paging and ordering of a table request; the first row is PageIndex * PageSize.
/// </summary>
public class TablePagedFilter
{
    public string OrderBy { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
}
