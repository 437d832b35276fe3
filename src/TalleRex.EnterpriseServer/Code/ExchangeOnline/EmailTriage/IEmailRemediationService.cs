using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// Remediation of delivered messages (and its undoing).
/// </summary>
public interface IEmailRemediationService
{
    GuardedActionResult RemediateEmail(int itemId, string[] networkMessageIds, int approvalId, int? ticketId);
    GuardedActionResult RestoreRemediatedEmail(int itemId, string[] networkMessageIds, int? ticketId);
}
