namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

/// <summary>
/// The tabs of the Exchange mailbox editor, in the order they are shown (UserGeneral, the user's own page, is placed apart at the right).
/// </summary>
public enum EditTabs
{
    General,
    Settings,
    EmailAddresses,
    MailFlow,
    Permissions,
    Rules,
    OutOfOffice,
    Mobile,
    MemberOf,
    Setup,
    UserGeneral,
}
