namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// WithImportance of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleWithImportanceEnum
{
    Low,
    Normal,
    High
}
