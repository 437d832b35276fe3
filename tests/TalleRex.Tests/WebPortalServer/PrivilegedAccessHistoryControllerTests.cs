using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The privileged access request history: it needs the view permission, without the management
/// permission a peer sees only their own requests, their own account as customer means every
/// customer, and only known columns and directions reach the Enterprise Server's sort.
/// </summary>
public class PrivilegedAccessHistoryControllerTests
{
	// Peer 20 of the administrator account 3, whose role 5 grants the given history controls.
	private static (PrivilegedAccessHistoryController, OrganizationServiceFakes) Controller(params string[] controls)
	{
		var user = new UserInfo { UserId = 20, OwnerId = 3, IsPeer = true, Username = "pam", PeerRoleId = 5 };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user)
			.On("GetPeerRoleModules", controls.Select(c => new PeerRoleModule { PeerRoleId = 5, Page = "PrivilegedAccessHistory", Control = c, AccessType = (int)RoleAccessType.View }).ToList())
			.On("GetAccessRequestsPaged", new AccessRequestsPaged { Items = [] });
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return (new PrivilegedAccessHistoryController(fakes.Provider, peerRoles, authorized), fakes);
	}

	[Fact]
	public async Task A_peer_without_management_sees_their_own_requests_and_only_known_sorts_are_sent()
	{
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => Controller().Item1.GetPamRequestsHistory(new PamRequestsHistoryPagedFilter()));

		// View only: the peer's own requests; the owner as customer stands for all customers; "Requested" sorts by item name.
		var (viewer, calls) = Controller("view_audit_logs_user_requests");
		await viewer.GetPamRequestsHistory(new PamRequestsHistoryPagedFilter { FilterColumn = "Requested", OrderBy = "Requested desc", CustomerId = 3, PageSize = 10 });
		var args = calls.ArgsOf("GetAccessRequestsPaged");
		Assert.Equal(("ItemName", "ItemName DESC", 20, 0), ((string)args[0], (string)args[2], (int)args[5], (int)args[10]));

		// With management: everyone's requests; an unknown column or direction leaves the sort empty.
		var (manager, managerCalls) = Controller("view_audit_logs_user_requests", "user_requests_management");
		await manager.GetPamRequestsHistory(new PamRequestsHistoryPagedFilter { OrderBy = "Comment sideways", CustomerId = 8 });
		await manager.GetPamRequestsHistory(new PamRequestsHistoryPagedFilter { OrderBy = "Password asc", CustomerId = 8 });
		Assert.All(managerCalls.Calls.Where(c => c.Name == "GetAccessRequestsPaged"), c => Assert.Equal(("", 0, 8), ((string)c.Args[2], (int)c.Args[5], (int)c.Args[10])));
	}
}
