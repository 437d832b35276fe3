namespace TalleRex.Providers.Base.HostedSolution.Journaling;

public class JournalingEmailRule
{
    public string Scope { get; set; }
}
