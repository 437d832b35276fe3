namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMailboxStatistics
{
}
