namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleSenderRecipientSupervisionListEnum, which the server's mappers convert to and from by name.
/// </summary>
public enum ExchangeTransportRuleSenderRecipientSupervisionListEnumUi
{
    Allow,
    Reject
}
