namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A mailbox rule to associate with a mailbox, and whether it is a global Exchange rule.
/// </summary>
public class ExchangeOnlineAssociateMailboxRuleModel
{
    public int MailboxRuleId { get; set; }
    public bool IsExchangeGlobalRule { get; set; }
}
