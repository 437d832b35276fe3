namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleSetAuditSeverityEnum
{
    DoNotAudit,
    Low,
    Medium,
    High
}
