namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// The MailTip (the note senders see when they address it) of an online mailbox or dynamic
/// distribution group.
/// </summary>
public class ExchangeOnlineMailboxMailTipsUi
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public string MailTips { get; set; }
}
