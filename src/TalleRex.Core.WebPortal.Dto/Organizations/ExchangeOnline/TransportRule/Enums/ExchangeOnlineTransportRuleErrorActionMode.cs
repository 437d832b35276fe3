/*
 * Error action modes: Ignore is 0 and the default, and Defer is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleErrorActionMode
{
    Ignore = 0,
    Defer = 1
}
