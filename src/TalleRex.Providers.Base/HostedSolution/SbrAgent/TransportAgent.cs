namespace TalleRex.Providers.Base.HostedSolution.SbrAgent;

public class TransportAgent
{
    public bool Enabled { get; set; }
    public string Identity { get; set; }
    public int Priority { get; set; }
}
