namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// RecipientInSenderList-style supervision list values of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleSenderRecipientSupervisionListEnum
{
    Allow,
    Reject
}
