namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleWithImportanceEnum, which the server's mappers convert to and from by name.
/// </summary>
public enum ExchangeTransportRuleWithImportanceEnumUi
{
    Low,
    Normal,
    High
}
