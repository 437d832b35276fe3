namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleAddManagerAsRecipientTypeEnum, which the server's mappers convert to and from by name.
/// </summary>
public enum ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi
{
    To,
    Cc,
    Bcc,
    Redirect
}
