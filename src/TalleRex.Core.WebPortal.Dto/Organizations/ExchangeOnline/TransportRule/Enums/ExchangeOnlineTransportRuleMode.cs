/*
 * Rule modes numbered 0 to 2; Enforce is 0 and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleMode
{
    Enforce = 0,
    AuditAndNotify = 1,
    Audit = 2
}
