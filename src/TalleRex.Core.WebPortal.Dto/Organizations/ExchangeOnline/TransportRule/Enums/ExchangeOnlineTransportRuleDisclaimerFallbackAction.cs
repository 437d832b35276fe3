/*
 * Fallback actions numbered 0 to 2, with Wrap as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleDisclaimerFallbackAction
{
    Wrap = 0,
    Ignore = 1,
    Reject = 2
}
