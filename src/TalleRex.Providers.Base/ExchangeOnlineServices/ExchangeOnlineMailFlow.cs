using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Delivery restrictions of an Exchange Online recipient: whether senders must be authenticated,
/// and the senders it only accepts mail from or rejects mail from.
/// </summary>
public class ExchangeOnlineMailFlow
{
    public bool RequireSenderAuthenticationEnabled { get; set; }

    [PsObjectProperty("AcceptMessagesOnlyFromSendersOrMembers")]
    public List<ExchangeOnlineAccount> AcceptAccounts { get; set; } = new List<ExchangeOnlineAccount>();

    [PsObjectProperty("RejectMessagesFromSendersOrMembers")]
    public List<ExchangeOnlineAccount> RejectAccounts { get; set; } = new List<ExchangeOnlineAccount>();
}
