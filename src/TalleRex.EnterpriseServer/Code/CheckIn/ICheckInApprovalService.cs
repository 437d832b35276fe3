using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Approval requests of check-in changes and overtime: their history, detail and decisions.
/// </summary>
public interface ICheckInApprovalService
{
    Task<PagedData<CheckInApprovalHistoryItem>> GetApprovalHistoryItems(ApprovalRequestFilters filters);
    Task<CheckInApprovalRequestDetail> GetApprovalRequestDetail(int headRequestId);
    Task ApproveTimeEntryPoint(int[] requestIds);
    Task DeclineTimeEntryPoint(int[] requestIds);
    Task ApproveChildRequest(int childRequestId);
    Task DeclineChildRequest(int childRequestId);
}
