using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Global mailbox plans: without an organization a plan goes to the first Exchange organization of
/// the system package (item 1 when there is none), and a failed save is an error, not a plan id.
/// </summary>
public class MailboxPlansControllerTests
{
	[Fact]
	public async Task Plans_without_an_organization_go_to_the_first_exchange_organization_and_errors_are_thrown()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetExchangeOrganizations", new List<Organization> { new() { Id = 8 }, new() { Id = 9 } })
			.On("AddExchangeMailboxPlan", 21);
		Assert.Equal(21, await new MailboxPlansController(fakes.Provider, null!, null!).AddExchangeMailboxPlan(null, new ExchangeMailboxPlanUi()));
		Assert.Equal(8, fakes.ArgsOf("AddExchangeMailboxPlan")[0]);
		Assert.Equal(1, fakes.ArgsOf("GetExchangeOrganizations")[0]);

		// No Exchange organization: item 1; a given organization is kept.
		fakes = new OrganizationServiceFakes().On("GetExchangeOrganizations", new List<Organization>()).On("AddExchangeMailboxPlan", 21);
		var controller = new MailboxPlansController(fakes.Provider, null!, null!);
		await controller.AddExchangeMailboxPlan(null, new ExchangeMailboxPlanUi());
		await controller.AddExchangeMailboxPlan(5, new ExchangeMailboxPlanUi());
		Assert.Equal([1, 5], fakes.Calls.Where(c => c.Name == "AddExchangeMailboxPlan").Select(c => (int)c.Args[0]));

		fakes.On("DeleteExchangeMailboxPlan", -1201);
		Assert.Equal(-1201, Assert.Single((await Assert.ThrowsAsync<ApiException>(() => controller.DeleteExchangeMailboxPlan(5, 2))).Errors).Code);
	}
}
