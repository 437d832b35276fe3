namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// ADComparisonOperator of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleADComparisonOperatorEnum
{
    Equal,
    NotEqual
}
