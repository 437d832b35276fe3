namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The mail flow of a mailbox: its delivery restrictions and where its mail is forwarded
/// (a recipient, or an outside SMTP address), keeping a copy in the mailbox or not.
/// </summary>
public class ExchangeOnlineMailboxMailFlow : ExchangeOnlineMailFlow
{
    public string ForwardingAddress { get; set; }
    public string ForwardingSmtpAddress { get; set; }
    public bool DeliverToMailboxAndForward { get; set; }
}
