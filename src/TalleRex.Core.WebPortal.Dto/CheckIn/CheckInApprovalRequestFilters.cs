using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.CheckIn;

/// <summary>
/// Written from its callers: a page of check-in approval history, narrowed by status, by request(s)
/// and by the requester's user name or e-mail.
/// </summary>
public class CheckInApprovalRequestFilters : TablePagedFilter
{
    public string? Status { get; set; }
    public int? RequestId { get; set; }
    public int[]? RequestIds { get; set; }
    public string? Username { get; set; }
    public string? Email { get; set; }
}
