namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the message type an inbox rule tests or sets, sent to the cmdlet by member name (New-/Set-InboxRule) and read back by name: the cmdlet's values, as the portal's MailboxrRuleMessageTypeUi has them.
/// </summary>
public enum ExchangeOnlineMailboxRuleMessageType
{
    AutomaticReply,
    AutomaticForward,
    Encrypted,
    Calendaring,
    CalendaringResponse,
    PermissionControlled,
    Voicemail,
    Signed,
    ApprovalRequest,
    ReadReceipt,
    NonDeliveryReport
}
