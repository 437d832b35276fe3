namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// The members of the providers' MailboxrRuleSensitivity, which the server's mappers convert to and from by name.
/// </summary>
public enum MailboxrRuleSensitivityUi
{
    Normal,
    Personal,
    Private,
    CompanyConfidential
}
