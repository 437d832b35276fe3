/*
 * Audit severity numbered 0 to 3, with DoNotAudit as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleSetAuditSeverity
{
    DoNotAudit = 0,
    Low = 1,
    Medium = 2,
    High = 3
}
