namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// RuleErrorAction of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleErrorActionModeEnum
{
    Ignore,
    Defer
}
