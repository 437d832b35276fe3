namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDisclaimerSettings
{
    public int DefaultDisclaimerId { get; set; }
}
