namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleNotifySenderEnum, which the server's mappers convert to and from by name.
/// </summary>
public enum ExchangeTransportRuleNotifySenderEnumUi
{
    NotifyOnly,
    RejectMessage,
    RejectUnlessFalsePositiveOverride,
    RejectUnlessSilentOverride,
    RejectUnlessExplicitOverride
}
