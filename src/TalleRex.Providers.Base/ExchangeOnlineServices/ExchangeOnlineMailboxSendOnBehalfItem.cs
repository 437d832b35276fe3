namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxSendOnBehalfItem
{
    public string MailboxIdentity { get; set; }
    public string User { get; set; }
}
