using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Leave (PTO) requests: the approvers are the ids listed in the owner account's check-in policy, only
/// they may approve, and anyone else may cancel only their own requests, and only pending ones are
/// offered for cancelling.
/// </summary>
public class PtoRequestControllerTests
{
	// Peer 7 of owner 3, signed in; the owner's policy lists the given approvers.
	private static (PtoRequestController, OrganizationServiceFakes) Controller(string authorizers)
	{
		var user = new UserInfo { UserId = 7, OwnerId = 3, IsPeer = true, Username = "pat", PeerRoleId = 2 };
		var policy = new UserSettings { SettingsArray = [[UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS, authorizers]] };
		PtoRequest[] requests =
		[
			new PtoRequest { Id = 1, UserId = 7, Status = PtoRequestStatus.Pending },
			new PtoRequest { Id = 2, UserId = 7, Status = PtoRequestStatus.Approved },
			new PtoRequest { Id = 3, UserId = 8, Status = PtoRequestStatus.Pending },
		];
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user);
		// The requests of the given user, or all of them.
		fakes.Table["GetPtoRequests"] = args => new PagedData<PtoRequest>
		{
			Data = requests.Where(r => args[1] is null || r.UserId == (int)args[1]).ToList(), Total = 3,
		};
		fakes.Table["GetUserSettings"] = args => (int)args[0] == 3 && (string)args[1] == UserSettings.CHECK_IN_POLICY ? policy : null!;
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		return (new PtoRequestController(fakes.Provider, authorized, null!), fakes);
	}

	[Fact]
	public async Task Approvers_come_from_the_owner_policy_and_others_cancel_only_their_own_pending_requests()
	{
		// The owner's comma list is read leniently: blanks and non-numbers are skipped.
		Assert.True(await Controller("12, 7,,x").Item1.IsCurrentUserPtoAuthorizer());

		var (controller, fakes) = Controller("12,x");
		Assert.False(await controller.IsCurrentUserPtoAuthorizer());

		// Only one's own pending request may be cancelled; a non-approver approves none.
		var rows = (await controller.GetPtoRequests(new DataQueryOptionsUi(), loadPersonalRequests: false)).Data;
		Assert.Equal([true, false, false], rows.Select(r => r.CanCancel));
		Assert.All(rows, r => Assert.False(r.CanApprove));
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => controller.ApprovePtoRequests([1]));

		// A non-approver cancelling another's request is refused; their own are cancelled within their own.
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => controller.CancelPtoRequests(new CancelPtoRequestsUi { Ids = [1, 3] }));
		await controller.CancelPtoRequests(new CancelPtoRequestsUi { Ids = [1, 2], Reason = "plans changed" });
		Assert.Equal(new object[] { new[] { 1, 2 }, 7, "plans changed" }, fakes.ArgsOf("CancelPtoRequests"));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "ApprovePtoRequests");
	}
}
