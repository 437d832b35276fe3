namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// SentToScope / ExceptIfSentToScope of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleSentToScopeEnum
{
    InOrganization,
    NotInOrganization,
    ExternalPartner,
    ExternalNonPartner
}
