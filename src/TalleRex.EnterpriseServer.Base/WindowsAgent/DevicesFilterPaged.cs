namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the filter of a device query with its page and order.
/// </summary>
public class DevicesFilterPaged : DevicesFilter
{
    public string OrderBy { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public bool OrderByAscDirection { get; set; }
    public bool AllowCalculatePages { get; set; }
}
