namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Type of an Exchange accepted domain.</summary>
public enum ExchangeAcceptedDomainType
{
    Authoritative,
    InternalRelay,
    ExternalRelay
}
