namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The statistics of a mailbox (Get-MailboxStatistics). No caller reads a member of it yet.
/// </summary>
public class ExchangeOnlineMailboxStatistics
{

}
