namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A mailbox as Get-Mailbox returns it: a recipient with its addresses.
/// </summary>
public class ExchangeOnlineMailbox : ExchangeOnlineAccount
{
}
