namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxMailTips
{
    public string MailTips { get; set; }
}
