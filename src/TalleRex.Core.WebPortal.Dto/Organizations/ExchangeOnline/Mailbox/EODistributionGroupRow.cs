namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A distribution list a mailbox belongs to, as the user deletion page lists it (the mailbox-side
/// twin of DistributionGroups.EODistributionGroupRow).
/// </summary>
public class EODistributionGroupRow
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }
    public string EmailAddress { get; set; }
}
