using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The recipients a dynamic distribution list resolves to reach the page in the server's order,
/// each marked with the organization they were asked for.
/// </summary>
public class ExchangeOnlineDynamicDistributionListsControllerTests
{
	[Fact]
	public async Task Recipients_keep_their_order_and_carry_the_organization()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetDynamicDistributionGroupRecipients", new List<DynamicDistributionGroupRecipient>
			{
				new() { DisplayName = "Bob", TypeDetails = ExchangeOnlineRecipientTypeDetails.SharedMailbox },
				new() { DisplayName = "Ann", TypeDetails = ExchangeOnlineRecipientTypeDetails.MailUser },
			});
		var controller = new ExchangeOnlineDynamicDistributionListsController(fakes.Provider, null!);

		var recipients = await controller.GetDynamicDistributionGroupRecipients(7, "sales");

		Assert.Equal([("Bob", EORecipientTypeDetails.SharedMailbox, 7), ("Ann", EORecipientTypeDetails.MailUser, 7)],
			recipients.Select(r => (r.DisplayName, r.TypeDetails, r.OrgItemId)));
		Assert.Equal([7, "sales"], fakes.ArgsOf("GetDynamicDistributionGroupRecipients"));
	}
}
