namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A mailbox rule applied to one online mailbox; rules made from a template may be global (all mailboxes) or per user.
/// </summary>
public class ExchangeOnlineMailboxRuleInstanceUi
{
    public string Identity { get; set; }
    public int MailboxRuleId { get; set; }
    public string MailboxRuleName { get; set; }
    public bool Enabled { get; set; }
    public bool IsFromTemplate { get; set; }
    public bool IsExchangeGlobalRule { get; set; }
}
