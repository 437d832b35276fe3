namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Mail flow of a mailbox: the shared accept/reject settings plus where mail is forwarded to and
/// whether a copy stays in the mailbox.
/// </summary>
public class ExchangeOnlineMailboxMailFlow : ExchangeOnlineMailFlow
{
    public string ForwardingAddress { get; set; }
    public string ForwardingSmtpAddress { get; set; }
    public bool DeliverToMailboxAndForward { get; set; }
}
