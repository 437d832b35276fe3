namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMailboxRule
{
}
