namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Message types that an Exchange inbox rule can match.</summary>
public enum MailboxrRuleMessageType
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
