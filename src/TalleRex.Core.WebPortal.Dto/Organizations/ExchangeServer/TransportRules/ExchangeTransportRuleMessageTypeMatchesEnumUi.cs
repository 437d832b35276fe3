namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleMessageTypeMatchesEnum, in its order: the server casts the value to the page and maps it back by name.
/// </summary>
public enum ExchangeTransportRuleMessageTypeMatchesEnumUi
{
    OOF,
    AutoForward,
    Encrypted,
    Calendaring,
    PermissionControlled,
    Voicemail,
    Signed,
    ApprovalRequest,
    ReadReceipt
}
