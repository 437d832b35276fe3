namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The mail tip shown to senders of a mailbox (Get-Mailbox MailTip).
/// </summary>
public class ExchangeOnlineMailboxMailTips
{
    public string MailTips { get; set; }
}
