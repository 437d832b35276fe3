namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxFullAccessItem
{
    public string MailboxIdentity { get; set; }
    public string User { get; set; }
}
