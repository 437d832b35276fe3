using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The distribution lists to import online are the on-premises ones whose display name no online
/// list has, whatever its case; with no organization nothing is asked, and missing notes read empty.
/// </summary>
public class ExchangeOnlineDistributionListsControllerTests
{
	[Fact]
	public async Task Only_the_on_premises_lists_not_yet_online_are_offered_for_import()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAccountsPaged", new ExchangeAccountsPaged { PageItems = [new ExchangeAccount { DisplayName = "Sales Team" }, new ExchangeAccount { DisplayName = "Support" }] })
			.On("GetExchangeOnlineDistributionGroups", new ExchangeOnlineDistributionGroupsPaged { Items = [new ExchangeOnlineDistributionGroupTableItem { DisplayName = "SALES TEAM" }] })
			.On("GetDistributionGroupGeneralSettings", new ExchangeOnlineDistributionGroupGeneralSettings());
		var controller = new ExchangeOnlineDistributionListsController(fakes.Provider, null!, null!);

		// "Sales Team" is online already, in other case: only "Support" is offered.
		Assert.Equal(["Support"], (await controller.GetDistributionGroupImport(3)).Select(a => a.DisplayName));
		// All on-premises distribution lists are asked for, in one page.
		var asked = fakes.ArgsOf("GetAccountsPaged");
		Assert.Equal(($"{(int)ExchangeAccountType.DistributionList}", int.MaxValue), ((string)asked[1], (int)asked[6]));

		// No organization: nothing offered, nothing asked.
		Assert.Empty(await controller.GetDistributionGroupImport(0));
		Assert.Single(fakes.Calls, c => c.Name == "GetAccountsPaged");

		// A list without notes reads as empty notes.
		Assert.Equal("", await controller.GetExchangeOnlineDistributionGroupNotes(3, "Support"));
	}
}
