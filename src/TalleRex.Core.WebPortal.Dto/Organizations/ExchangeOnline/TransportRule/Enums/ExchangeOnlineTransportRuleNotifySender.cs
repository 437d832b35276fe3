/*
 * Sender notify choices numbered 0 to 4: NotifyOnly is the default 0, and the reject variants take
 * 1 to 4.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleNotifySender
{
    NotifyOnly = 0,
    RejectMessage = 1,
    RejectUnlessFalsePositiveOverride = 2,
    RejectUnlessSilentOverride = 3,
    RejectUnlessExplicitOverride = 4
}
