namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Mode of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleModeEnum
{
    Audit,
    AuditAndNotify,
    Enforce
}
