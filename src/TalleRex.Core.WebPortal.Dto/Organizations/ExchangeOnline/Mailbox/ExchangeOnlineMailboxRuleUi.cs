using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A stored Exchange Online mailbox rule (of an organization, or global): the inbox rule fields
/// of <see cref="ExchangeMailboxRuleUi"/> plus the state action the rule sets on mailboxes.
/// </summary>
public class ExchangeOnlineMailboxRuleUi : ExchangeMailboxRuleUi
{
    public string? SetState { get; set; }
}
