/*
 * Manager recipient kinds numbered 0 to 3; To is the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleAddManagerAsRecipientType
{
    To = 0,
    Cc = 1,
    Bcc = 2,
    Redirect = 3
}
