namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Message sensitivity as an Exchange inbox rule names it.</summary>
public enum MailboxrRuleSensitivity
{
    Normal,
    Personal,
    Private,
    CompanyConfidential
}
