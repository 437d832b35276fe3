namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// FromScope / ExceptIfFromScope of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleFromScopeEnum
{
    InOrganization,
    NotInOrganization
}
