namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMailForwarding
{
    public int AccountId { get; set; }
    public string OldEmail { get; set; }
    public string NewEmail { get; set; }
}
