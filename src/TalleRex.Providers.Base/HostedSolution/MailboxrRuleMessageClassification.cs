namespace TalleRex.Providers.Base.HostedSolution;

public class MailboxrRuleMessageClassification
{
    public string DisplayName { get; set; }
    public string Identity { get; set; }
}
