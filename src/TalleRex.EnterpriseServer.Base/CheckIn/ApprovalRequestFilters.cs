namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A page of the check-in approval history, narrowed by status, request(s) and requester.
/// </summary>
public class ApprovalRequestFilters
{
    public string Status { get; set; }
    public int? RequestId { get; set; }
    public int[] RequestIds { get; set; }
    public string Username { get; set; }
    public string Email { get; set; }
    public string OrderBy { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string FilterColumn { get; set; }
    public string FilterValue { get; set; }
    public DateTime[] Ranges { get; set; }
    public int Total { get; set; }
}
