/*
 * Evaluated user: Sender is 0 and the default, and Recipient is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleManagerForEvaluatedUser
{
    Sender = 0,
    Recipient = 1
}
