using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;
using HostedExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Account counts: equipment mailboxes count together with the shared mailboxes that have item-level
/// permission, the two shared mailbox kinds are counted as themselves, and any other kind counts all accounts.
/// </summary>
public class ExchangeAccountControllerTests
{
	[Fact]
	public async Task Equipment_counts_add_item_level_shared_mailboxes_and_other_kinds_count_all_accounts()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetAccountsCount"] = args => (HostedExchangeAccountType?)args[1] switch
		{
			HostedExchangeAccountType.EquipmentMailbox => 3,
			HostedExchangeAccountType.SharedMailboxWithItemLevelPermission => 2,
			HostedExchangeAccountType.SharedMailbox => 4,
			null => 30,
			_ => -1,
		};
		var controller = new ExchangeAccountController(fakes.Provider, null!, null!);

		// Equipment: 3 equipment mailboxes and 2 item-level shared mailboxes.
		Assert.Equal(5, await controller.GetAccountsCount(7, ExchangeAccountType.EquipmentMailbox));
		Assert.Equal(4, await controller.GetAccountsCount(7, ExchangeAccountType.SharedMailbox));
		Assert.Equal(2, await controller.GetAccountsCount(7, ExchangeAccountType.SharedMailboxWithItemLevelPermission));

		// Any other kind asks for every account.
		Assert.Equal(30, await controller.GetAccountsCount(7, ExchangeAccountType.Mailbox));
		Assert.All(fakes.Calls, c => Assert.Equal(7, c.Args[0]));
	}
}
