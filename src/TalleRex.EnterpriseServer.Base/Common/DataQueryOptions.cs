namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// Paging and filtering of a data query.
/// </summary>
public class DataQueryOptions
{
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string FilterColumn { get; set; }
    public string FilterValue { get; set; }
    public string[] SearchableColumns { get; set; }
}
