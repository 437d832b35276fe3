namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// An online mailbox as a short list item (e.g. a manager candidate).
/// </summary>
public class ExchangeOnlineMailboxTableItemUi
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public Organization.ExchangeAccountType AccountType { get; set; }
}
