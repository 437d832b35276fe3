namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// User Interface: Exchange On-Line Associate Mailbox Rule Model
/// To associate an existing rule to selected mailboxes
/// </summary>
public class ExchangeOnlineAssociateMailboxRuleModelUi
{
    /// <summary>
    /// Gets or sets the mailbox rule identifier.
    /// </summary>
    /// <value>The mailbox rule identifier.</value>
    public int MailboxRuleId { get; set; }

    /// <summary>
    /// Gets or sets the is exchange global rule.
    /// </summary>
    /// <value>The is exchange global rule.</value>
    public bool IsExchangeGlobalRule { get; set; }
}
