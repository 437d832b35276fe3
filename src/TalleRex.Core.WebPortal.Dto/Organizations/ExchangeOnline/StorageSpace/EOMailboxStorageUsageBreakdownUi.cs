namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;

/// <summary>
/// Storage use of an Exchange Online organization, per mailbox and in total. The size totals leave out
/// mailboxes whose size is unlimited (-1); an organization without mailboxes gives an empty breakdown.
/// </summary>
public class EOMailboxStorageUsageBreakdownUi
{
    public List<EOMailboxStorageUsageBreakdownItemUi> MailboxesStatistics { get; set; } = new();
    public int TotalMailboxes { get; set; }
    public long TotalMailboxesItems { get; set; }
    public int TotalMailboxesSizeInMb { get; set; }
    public int TotalMailboxesArchivingSizeInMb { get; set; }
    public int TotalMailboxesLitigationSizeInMb { get; set; }
    public double TotalMailboxesAverageSizeInMb { get; set; }
}
