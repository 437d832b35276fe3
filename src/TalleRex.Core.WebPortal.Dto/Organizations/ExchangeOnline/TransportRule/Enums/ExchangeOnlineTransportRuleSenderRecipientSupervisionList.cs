/*
 * Supervision list choice: Allow is 0 and the default, and Reject is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleSenderRecipientSupervisionList
{
    Allow = 0,
    Reject = 1
}
