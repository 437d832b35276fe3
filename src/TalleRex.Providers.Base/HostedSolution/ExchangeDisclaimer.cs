namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDisclaimer
{
    public int ItemId { get; set; }
    public int ExchangeDisclaimerId { get; set; }
    public string DisclaimerName { get; set; }
    public string DisclaimerText { get; set; }
}
