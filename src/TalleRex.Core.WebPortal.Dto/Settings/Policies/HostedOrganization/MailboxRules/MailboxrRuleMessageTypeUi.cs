namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// The members of the providers' MailboxrRuleMessageType, which the server's mappers convert to and from by name.
/// </summary>
public enum MailboxrRuleMessageTypeUi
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
