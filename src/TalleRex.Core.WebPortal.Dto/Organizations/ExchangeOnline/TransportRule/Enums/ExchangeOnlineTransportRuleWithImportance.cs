/*
 * Importance levels numbered 0 to 2; Low, not Normal, is the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleWithImportance
{
    Low = 0,
    Normal = 1,
    High = 2
}
