namespace TalleRex.Providers.Base.HostedSolution.Journaling;

public class JournalingEmailRule
{
    public JournalingRuleScope Scope { get; set; }
    // How many accounts the rule covers (JournalingEmailRuleUi.AccountsCount)
    public int AccountsCount { get; set; }
}
