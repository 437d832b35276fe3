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
    // Empty, not null: the provider adds a warning for each part it can't read (it stopped at a NullReferenceException).
    public List<string> Warnings { get; set; } = new();
}
