namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Mail flow settings of an online mailbox: forwarding, and the senders it accepts or rejects.
/// </summary>
public class ExchangeOnlineMailboxMailFlowUi
{
    public string ForwardingAddress { get; set; }
    public string ForwardingSmtpAddress { get; set; }
    public bool DeliverToMailboxAndForward { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
    public ExchangeOnlineAccountUi[] AcceptAccounts { get; set; }
    public ExchangeOnlineAccountUi[] RejectAccounts { get; set; }
}
