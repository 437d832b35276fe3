using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The threat context of a message.
/// </summary>
public interface IEmailThreatContextService
{
    Task<EmailThreatContextResult> GetEmailThreatContext(int itemId, string networkMessageId);
}
