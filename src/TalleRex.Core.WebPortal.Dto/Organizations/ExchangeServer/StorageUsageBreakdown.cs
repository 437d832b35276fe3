/*
 * Holds an array of per-item statistics plus aggregate figures: mailbox and item counts as int,
 * sizes as long, and the average mailbox size as double.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

public class StorageUsageBreakdown
{
    public ExchangeItemStatisticsUi[] Statistics { get; set; }

    public int TotalMailboxes { get; set; }

    public int TotalMailboxItems { get; set; }

    public long TotalMailboxesSize { get; set; }

    public long TotalLigitationMailboxesSize { get; set; }

    public long TotalArchivingMailboxesSize { get; set; }

    /// <summary>
    /// AverageMailboxSize is stored rather than derived from the totals, so whoever fills this type
    /// must set it to match them.
    /// </summary>
    public double AverageMailboxSize { get; set; }
}
