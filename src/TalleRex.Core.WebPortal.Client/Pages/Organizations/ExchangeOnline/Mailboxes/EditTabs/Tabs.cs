namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

/// <summary>
/// The tabs of the Exchange Online mailbox editor, in the order MailboxTabs lists them
/// (UserGeneral is the user's own page, which the header links to instead).
/// </summary>
public enum Tabs
{
    General,
    Settings,
    Rules,
    Organization,
    Addresses,
    MailFlow,
    Delegation,
    OutOfOffice,
    Usage,
    MailTip,
    Mobile,
    MemberOf,
    UserGeneral,
    SignatureManagement
}
