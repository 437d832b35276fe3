namespace TalleRex.Providers.Base.HostedSolution.Journaling;

public class JournalingEmailRule
{
    public JournalingRuleScope Scope { get; set; }
}
