using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;

namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Approval requests of guarded e-mail actions: asking, listing and deciding them.
/// </summary>
public interface IEmailActionApprovalController
{
    EmailActionApprovalRequestResult RequestEmailActionApproval(int itemId, string action, string target, string summary, int? ticketId);
    EmailActionApprovalInfo GetEmailActionApprovalStatus(int itemId, int approvalId);
    IEnumerable<EmailActionApprovalInfo> GetEmailActionApprovals(int? itemId, bool includeDecided);
    EmailActionApprovalInfo GetEmailActionApproval(int approvalId);
    EmailActionApprovalInfo ApproveEmailActionRequest(int approvalId, string comment);
    EmailActionApprovalInfo DeclineEmailActionRequest(int approvalId, string comment);
}
