namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleMessageTypeMatchesEnum
{
    Oof,
    AutoForward,
    Encrypted,
    Calendaring,
    PermissionControlled,
    Voicemail,
    Signed,
    ApprovalRequest,
    ReadReceipt
}
