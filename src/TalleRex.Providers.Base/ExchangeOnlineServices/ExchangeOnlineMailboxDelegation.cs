using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxDelegation
{
    public List<ExchangeOnlineMailboxFolderAccessItem> CalendarAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFolderAccessItem> ContactsAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFullAccessItem> FullAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxTableItem> Mailboxes { get; set; }
    public List<ExchangeOnlineMailboxSendAsItem> SendAsUsers { get; set; }
    public List<ExchangeOnlineMailboxSendOnBehalfItem> SendOnBehalfUsers { get; set; }
    public List<string> Warnings { get; set; }
}
