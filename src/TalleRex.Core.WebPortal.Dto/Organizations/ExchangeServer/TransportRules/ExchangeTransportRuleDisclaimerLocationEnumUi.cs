namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleDisclaimerLocationEnum, which the server's mappers convert to and from by name.
/// </summary>
public enum ExchangeTransportRuleDisclaimerLocationEnumUi
{
    Append,
    Prepend
}
