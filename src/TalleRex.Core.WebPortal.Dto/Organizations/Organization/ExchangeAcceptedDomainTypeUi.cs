namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// The members of the providers' ExchangeAcceptedDomainType, which the server's mappers convert to and from by name.
/// </summary>
public enum ExchangeAcceptedDomainTypeUi
{
    Authoritative,
    InternalRelay,
    ExternalRelay
}
