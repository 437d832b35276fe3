namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// The members of the providers' MailboxrRuleImportance, which the server's mappers convert to and from by name.
/// </summary>
public enum MailboxrRuleImportanceUi
{
    Low,
    Normal,
    High
}
