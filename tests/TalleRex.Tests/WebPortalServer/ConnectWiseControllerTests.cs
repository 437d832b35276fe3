using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Server.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// ConnectWise figures: an administrator account sees the SmileBack scores of all (or one) company,
/// any other account only its own, over whole days; and an empty ticket selection asks for no SLA details.
/// </summary>
public class ConnectWiseControllerTests
{
	private static (ConnectWiseController, OrganizationServiceFakes) Controller(PeerPermContext accountType)
	{
		var user = new UserInfo { UserId = 6, Username = "sam", Role = UserRole.Reseller };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, accountType)) }, fakes.Provider);
		return (new ConnectWiseController(fakes.Provider, authorized, null!, null!), fakes);
	}

	[Fact]
	public async Task SmileBack_scores_are_all_companies_for_administrators_and_their_own_for_others()
	{
		var from = new DateTime(2026, 3, 1, 15, 30, 0);
		var to = new DateTime(2026, 3, 31, 8, 0, 0);

		var (admin, adminCalls) = Controller(PeerPermContext.Admin);
		var scores = await admin.GetSmileBackData(6, from, to, "Contoso");
		Assert.Equal(new object[] { from, to, "Contoso" }, adminCalls.ArgsOf("GetSmileBackData"));
		Assert.Equal(new DateTimeOffset(from.Date), scores.ScoreStartDate);
		Assert.Equal(new DateTimeOffset(to.Date), scores.ScoreEndDate);

		var (reseller, resellerCalls) = Controller(PeerPermContext.Reseller);
		await reseller.GetSmileBackData(6, from, to, "Contoso");
		Assert.Equal(new object[] { 6, from, to }, resellerCalls.ArgsOf("GetSmileBackDataByUserId"));
		Assert.DoesNotContain(resellerCalls.Calls, c => c.Name == "GetSmileBackData");

		// An empty ticket selection is answered at once; no selection at all asks the Enterprise Server.
		Assert.Equal(0, (await reseller.GetSlaTicketDetails(new SlaTicketDetailsRequestModel { TicketIds = [] })).Total);
		Assert.DoesNotContain(resellerCalls.Calls, c => c.Name == "GetSlaTicketDetails");
		Assert.Empty((await reseller.GetSlaTicketDetails(new SlaTicketDetailsRequestModel { PageSize = 10 })).Data);
		Assert.Single(resellerCalls.Calls, c => c.Name == "GetSlaTicketDetails");
	}
}
