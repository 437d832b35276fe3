namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleSenderAddressLocationEnum, in its order: the server's mappers cast it by value.
/// </summary>
public enum ExchangeTransportRuleSenderAddressLocationEnumUi
{
    Header,
    Envelope,
    HeaderOrEnvelope,
}
