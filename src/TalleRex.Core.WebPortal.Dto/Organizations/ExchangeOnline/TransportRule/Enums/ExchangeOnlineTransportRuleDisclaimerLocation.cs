/*
 * Disclaimer placement: Prepend is 0 and the default, and Append is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleDisclaimerLocation
{
    Prepend = 0,
    Append = 1
}
