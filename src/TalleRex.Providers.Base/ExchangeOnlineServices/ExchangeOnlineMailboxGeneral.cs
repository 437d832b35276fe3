namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The general settings of an Exchange Online mailbox as read back, with its custom attributes.
/// </summary>
public class ExchangeOnlineMailboxGeneral : ExchangeOnlineMailboxShortGeneral
{
    public List<string> CustomAttributes { get; set; } = new List<string>();
}
