namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Message importance as an Exchange inbox rule names it.</summary>
public enum MailboxrRuleImportance
{
    Low,
    Normal,
    High
}
