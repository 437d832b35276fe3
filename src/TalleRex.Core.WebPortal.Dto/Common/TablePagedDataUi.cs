namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// One page of table rows and the count of all matching rows, for the pager.
/// </summary>
public class TablePagedDataUi<T>
{
    public int Total { get; set; }
    public T[] Data { get; set; } = Array.Empty<T>();
}
