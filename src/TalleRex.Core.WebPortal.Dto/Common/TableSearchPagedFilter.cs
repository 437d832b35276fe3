namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// A paged table request that also searches one column for a value.
/// </summary>
public class TableSearchPagedFilter : TablePagedFilter
{
    public string FilterColumn { get; set; }
    public string FilterValue { get; set; }
    public string FilterType { get; set; }
    public bool OrderByAscDirection { get; set; }
    public bool AllowCalculatePages { get; set; }
}
