namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// An unpaged search: one column, the value looked for, and the sort order.
/// </summary>
public class SearchFilter
{
    public string FilterColumn { get; set; }
    public string FilterValue { get; set; }
    public string OrderBy { get; set; }
}
