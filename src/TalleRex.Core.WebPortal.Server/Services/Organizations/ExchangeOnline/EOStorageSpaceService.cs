using TalleRex.Base.Utilities;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
public class EOStorageSpaceService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    /// <summary>
    /// Sentinel the statistics use for a size with no limit; sums and averages leave it out so that
    /// -1 values don't lower the totals.
    /// </summary>
    private const long StorageSpaceUnlimited = -1;
    private const int StorageSpaceAccuracy = 2;

    public EOStorageSpaceService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    /// <summary>
    /// Get all mailboxes storage usage in MB
    /// </summary>
    /// <param name="itemId">Exchange Online organization service ID</param>
    /// <returns>Total storage space in MB</returns>
    public async Task<long> GetAllMailboxesStorageUsageInMb(int itemId)
    {
        // default storage usage
        var result = 0L;

        // Asks for every mailbox at once (offset 0, int.MaxValue rows) so that mailboxes with no
        // statistics still count.
        var mailboxesResult = await _proxyProvider.ExchangeOnline
            .GetExchangeOnlineMailboxesAsync(
                itemId,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                0,
                int.MaxValue,
                true,
                false,
                false);

        // there are no users
        if (mailboxesResult.Items.Count == 0) 
            return result;

        // Statistics are joined to the mailbox list, so the result covers exactly the mailboxes
        // returned above.
        var orgMailboxesStorageUsage = await GetMailboxesUsageStatistics(itemId, mailboxesResult.Items.ToList());

        // The list is never empty here since each mailbox gives one entry, but the check keeps
        // TrueForAll from returning true on an empty list and reporting unlimited.
        if (orgMailboxesStorageUsage.Any())
        {
            // if all mailboxes have unlimited storage usage return unlimited quota
            if (orgMailboxesStorageUsage.TrueForAll(x => x.TotalSizeInBytes == StorageSpaceUnlimited))
                return StorageSpaceUnlimited;

            // compute the total size of all mailboxes
            result = orgMailboxesStorageUsage
                .Where(m => m.TotalSizeInBytes != StorageSpaceUnlimited)
                .Sum(m => m.TotalSizeInBytes);
        }

        // convert to MB
        return FileUtils.BytesToMb(result);
    }

    /// <summary>
    /// Get storage usage breakdown by mailboxes
    /// </summary>
    /// <param name="itemId">Exchange Online organization service ID</param>
    /// <returns>Storage usage breakdown by mailboxes</returns>
    public async Task<EOMailboxStorageUsageBreakdownUi> GetStorageUsageBreakdown(int itemId)
    {
        // An empty breakdown object is returned as it is when the organization has no mailboxes.
        var result = new EOMailboxStorageUsageBreakdownUi();

        var mailboxesResult = await _proxyProvider.ExchangeOnline
            .GetExchangeOnlineMailboxesAsync(
                itemId,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                0,
                int.MaxValue,
                true,
                false,
                false);

        // there are no users
        if (mailboxesResult.Items.Count == 0)
            return result;

        // Every total below comes from this merged list; mailboxes with no statistics take the
        // default values of a new entry.
        var orgMailboxesStorageUsage = await GetMailboxesUsageStatistics(itemId, mailboxesResult.Items.ToList());

        // Both the per-mailbox rows and TotalMailboxes include unlimited and statistics-less
        // mailboxes; only the size totals leave out the -1 sentinel.
        result.MailboxesStatistics = orgMailboxesStorageUsage.ToList(WebMapper.ToEOMailboxStorageUsageBreakdownItemUi);
        result.TotalMailboxes = orgMailboxesStorageUsage.Count;
        result.TotalMailboxesItems = orgMailboxesStorageUsage.Sum(m => m.ItemsCount);

        // remove unlimited storage usage to avoid skewing the total
        result.TotalMailboxesSizeInMb = orgMailboxesStorageUsage
            .Where(m => m.TotalSizeInBytes != StorageSpaceUnlimited)
            .Sum(m => FileUtils.BytesToMb(m.TotalSizeInBytes));

        // remove unlimited storage usage to avoid skewing the total
        result.TotalMailboxesArchivingSizeInMb = orgMailboxesStorageUsage
            .Where(m => m.ArchiveSizeInBytes != StorageSpaceUnlimited)
            .Sum(m => FileUtils.BytesToMb(m.ArchiveSizeInBytes));

        // remove unlimited storage usage to avoid skewing the total
        result.TotalMailboxesLitigationSizeInMb = orgMailboxesStorageUsage
            .Where(m => m.LitigationSizeInBytes != StorageSpaceUnlimited)
            .Sum(m => FileUtils.BytesToMb(m.LitigationSizeInBytes));

        // remove unlimited storage usage to avoid skewing the total
        result.TotalMailboxesAverageSizeInMb = Math.Round(orgMailboxesStorageUsage
            .Where(m => m.TotalSizeInBytes != StorageSpaceUnlimited)
            .Select(m => FileUtils.BytesToMb(m.TotalSizeInBytes))
            .DefaultIfEmpty()
            .Average(), StorageSpaceAccuracy);

        // Sizes are turned into MB per mailbox before summing, so small per-mailbox rounding in
        // BytesToMb can build up in the totals. DefaultIfEmpty makes the average 0 instead of
        // throwing when every size is unlimited. For sizes 100 and 201 MB the average is 150.5,
        // rounded to 2 decimals.
        return result;
    }

    /// <summary>
    /// Get mailbox usage statistics
    /// </summary>
    /// <param name="itemId">Exchange Online organization service ID</param>
    /// <param name="mailboxes">List of all Exchange Online mailboxes</param>
    /// <returns>Complete list of mailboxes with usage statistics</returns>
    private async Task<List<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxStorageUsageDetailedExtended>> GetMailboxesUsageStatistics(int itemId, List<ExchangeOnlineMailboxTableItem> mailboxes)
    {
        // Statistics for the whole organization are fetched once and matched by AccountId, instead
        // of making one call per mailbox.
        var allMailboxesUsage = await _proxyProvider.ExchangeOnline.GetExchangeMailboxesStatisticsAsync(itemId);

        var orgMailboxesStorageUsage = new List<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxStorageUsageDetailedExtended>();

        // merge available statistics with all user mailboxes to compute usage statistics
        foreach (var mailbox in mailboxes)
        {
            // no characters or size indicates that the mailbox has not stats (e.g. it's new)
            var orgMailboxStorageUsage = allMailboxesUsage.FirstOrDefault(x => x.AccountId == mailbox.AccountId)
                ?? new Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxStorageUsageDetailedExtended
                {
                    AccountId = mailbox.AccountId,
                    MailboxName = mailbox.DisplayName,
                };

            // add to complete list
            orgMailboxesStorageUsage.Add(orgMailboxStorageUsage);
        }

        // Sorted by name so the breakdown order stays the same between calls; the first statistic
        // is used when an AccountId appears more than once.
        return orgMailboxesStorageUsage.OrderBy(x => x.MailboxName).ToList();
    }
}
