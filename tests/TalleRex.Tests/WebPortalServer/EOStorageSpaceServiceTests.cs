using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Exchange Online storage: every mailbox counts, with or without statistics; unlimited sizes (-1)
/// stay out of the totals and the average, and an organization of unlimited mailboxes only is unlimited.
/// </summary>
public class EOStorageSpaceServiceTests
{
	private const long Mb = 1048576;

	private static EOStorageSpaceService Service(params ExchangeOnlineMailboxStorageUsageDetailedExtended[] statistics) =>
		new(new OrganizationServiceFakes()
			.On("GetExchangeOnlineMailboxes", new ExchangeOnlineMailboxesPaged
			{
				Items = [new() { AccountId = 1, DisplayName = "Zed" }, new() { AccountId = 2, DisplayName = "Amy" }, new() { AccountId = 3, DisplayName = "New" }],
			})
			.On("GetExchangeMailboxesStatistics", statistics.ToList()).Provider);

	[Fact]
	public async Task Unlimited_sizes_stay_out_of_the_totals_and_mailboxes_without_statistics_still_count()
	{
		var service = Service(
			new ExchangeOnlineMailboxStorageUsageDetailedExtended { AccountId = 1, MailboxName = "Zed", TotalSizeInBytes = 100 * Mb, ArchiveSizeInBytes = -1, ItemsCount = 5 },
			new ExchangeOnlineMailboxStorageUsageDetailedExtended { AccountId = 2, MailboxName = "Amy", TotalSizeInBytes = 201 * Mb, ArchiveSizeInBytes = 10 * Mb, ItemsCount = 7 });

		var breakdown = await service.GetStorageUsageBreakdown(4);

		// Mailbox 3 has no statistics: it is listed (by name) and counted as empty.
		Assert.Equal(["Amy", "New", "Zed"], breakdown.MailboxesStatistics.Select(m => m.MailboxName));
		Assert.Equal((3, 12L, 301, 10), (breakdown.TotalMailboxes, breakdown.TotalMailboxesItems, breakdown.TotalMailboxesSizeInMb, breakdown.TotalMailboxesArchivingSizeInMb));
		Assert.Equal(100.33, breakdown.TotalMailboxesAverageSizeInMb);
		Assert.Equal(301, await service.GetAllMailboxesStorageUsageInMb(4));

		// Only unlimited mailboxes: the usage is unlimited.
		service = Service(
			new ExchangeOnlineMailboxStorageUsageDetailedExtended { AccountId = 1, TotalSizeInBytes = -1 },
			new ExchangeOnlineMailboxStorageUsageDetailedExtended { AccountId = 2, TotalSizeInBytes = -1 },
			new ExchangeOnlineMailboxStorageUsageDetailedExtended { AccountId = 3, TotalSizeInBytes = -1 });
		Assert.Equal(-1, await service.GetAllMailboxesStorageUsageInMb(4));
	}
}
