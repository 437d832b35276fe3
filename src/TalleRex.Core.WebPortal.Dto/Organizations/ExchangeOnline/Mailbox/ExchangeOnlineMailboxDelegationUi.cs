namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Delegates of an online mailbox by permission (send as, send on behalf, full access, calendar and contacts access), the mailboxes to choose from, and warnings of the read.
/// </summary>
public class ExchangeOnlineMailboxDelegationUi
{
    public ExchangeOnlineAccountUi[] Mailboxes { get; set; }
    public ExchangeOnlineAccountUi[] SendAsUsers { get; set; }
    public ExchangeOnlineAccountUi[] SendOnBehalfUsers { get; set; }
    public ExchangeOnlineAccountUi[] FullAccessUsers { get; set; }
    public ExchangeOnlineAccountUi[] CalendarAccessUsers { get; set; }
    public ExchangeOnlineAccountUi[] ContactsAccessUsers { get; set; }
    public string[] Warnings { get; set; }
}
