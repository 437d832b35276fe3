using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The mailbox list asks for the chosen kinds of mailbox (user mailboxes when none is chosen), and
/// the storage summary adds the mailboxes up, a mailbox without a size counting its hold and archive.
/// </summary>
public class MailboxesServiceTests
{
	[Fact]
	public async Task The_list_asks_for_the_chosen_kinds_and_the_summary_adds_sizes_and_averages_over_created_mailboxes()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAccountsPaged", new ExchangeAccountsPaged { PageItems = [] })
			.On("GetMailboxesStatistics", new[]
			{
				new ExchangeItemStatistics { TotalItems = 3, TotalSizeMB = 100, LitigationHoldTotalSizeMb = 7, ArchivingTotalSizeMb = 1 },
				new ExchangeItemStatistics { TotalItems = 2, TotalSizeMB = 0, LitigationHoldTotalSizeMb = 11, ArchivingTotalSizeMb = 5 },
			})
			.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics { CreatedMailboxes = 2 });
		var service = new MailboxesService(fakes.Provider, null!, null!, null!);

		// No kind chosen: user mailboxes; resources are rooms and equipment; the page starts at its first row.
		await service.GetExchangeServerMailboxesPaged(new MailboxTablePagedFilter { PageIndex = 3, PageSize = 10 });
		Assert.Equal(("1", 30), ((string)fakes.ArgsOf("GetAccountsPaged")[1], (int)fakes.ArgsOf("GetAccountsPaged")[5]));
		fakes.Calls.Clear();
		await service.GetExchangeServerMailboxesPaged(new MailboxTablePagedFilter { DisplaySharedMailboxes = true, DisplayResourceMailboxes = true });
		Assert.Equal("10,5,6", fakes.ArgsOf("GetAccountsPaged")[1]);

		var summary = await service.GetMailboxesStatistics(1);
		Assert.Equal((2, 5), (summary.TotalMailboxes, summary.TotalMailboxItems));
		Assert.Equal((116L, 18L, 6L), (summary.TotalMailboxesSize, summary.TotalLigitationMailboxesSize, summary.TotalArchivingMailboxesSize));
		Assert.Equal(58, summary.AverageMailboxSize);

		// No created mailbox: no average.
		fakes.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics());
		Assert.Equal(0, (await service.GetMailboxesStatistics(1)).AverageMailboxSize);
	}
}
