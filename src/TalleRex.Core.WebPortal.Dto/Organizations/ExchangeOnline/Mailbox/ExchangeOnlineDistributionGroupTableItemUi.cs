namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A distribution group of the organization as the mailbox pages list it.
/// </summary>
public class ExchangeOnlineDistributionGroupTableItemUi
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }
    public string EmailAddress { get; set; }
}
