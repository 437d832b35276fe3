namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// User Interface: Exchange On-Line Dissociate Mailbox Rule Model
/// To dissociate and delete an existing rule from selected mailboxes
/// </summary>
public class ExchangeOnlineDissociateMailboxRuleModelUi
{
    /// <summary>
    /// Gets or sets the mailbox rule identifier.
    /// </summary>
    /// <value>The mailbox rule identifier.</value>
    public string RuleIdentity { get; set; }

    /// <summary>
    /// Gets or sets the is exchange global rule.
    /// </summary>
    /// <value>The is exchange global rule.</value>
    public bool IsExchangeGlobalRule { get; set; }
}
