namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// One page of rows with the total row count of the whole query.
/// </summary>
public class PagedData<T>
{
    public List<T> Data { get; set; }
    public int Total { get; set; }
}
