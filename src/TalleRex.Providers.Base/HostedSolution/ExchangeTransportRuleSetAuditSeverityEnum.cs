namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// SetAuditSeverity of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleSetAuditSeverityEnum
{
    DoNotAudit,
    Low,
    Medium,
    High
}
