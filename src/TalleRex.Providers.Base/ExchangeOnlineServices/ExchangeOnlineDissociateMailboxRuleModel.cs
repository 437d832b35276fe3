namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Which mailbox rule to dissociate from (and delete on) the selected mailboxes, and whether it is an Exchange global rule.
/// </summary>
public class ExchangeOnlineDissociateMailboxRuleModel
{
    public string RuleIdentity { get; set; }
    public bool IsExchangeGlobalRule { get; set; }
}
