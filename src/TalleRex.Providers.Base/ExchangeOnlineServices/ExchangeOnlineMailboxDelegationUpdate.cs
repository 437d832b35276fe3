using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxDelegationUpdate
{
    public List<ExchangeOnlineMailboxFolderAccessItem> CalendarAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFolderAccessItem> ContactsAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFullAccessItem> FullAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFolderAccessItem> NewCalendarAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFolderAccessItem> NewContactsAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxFullAccessItem> NewFullAccessUsers { get; set; }
    public List<ExchangeOnlineMailboxSendAsItem> NewSendAsUsers { get; set; }
    public List<ExchangeOnlineMailboxSendOnBehalfItem> NewSendOnBehalfUsers { get; set; }
    public List<ExchangeOnlineMailboxSendAsItem> SendAsUsers { get; set; }
    public List<ExchangeOnlineMailboxSendOnBehalfItem> SendOnBehalfUsers { get; set; }
}
