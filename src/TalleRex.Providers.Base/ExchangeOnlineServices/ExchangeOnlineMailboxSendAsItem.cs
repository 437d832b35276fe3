namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxSendAsItem
{
    public string MailboxIdentity { get; set; }
    public string Trustee { get; set; }
}
