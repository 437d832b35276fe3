namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// ManagerForEvaluatedUser of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleManagerForEvaluatedUserEnum
{
    Sender,
    Recipient
}
