using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The notification groups to choose from: the user's own, joined by the global ones (of user 1) only
/// for a service administrator who asks, each group once, sorted by name and with its owner's name.
/// </summary>
public class NotificationGroupsControllerTests
{
	private static PagedData<NotificationGroupInfo> Groups(params (int Id, string Name, int Owner)[] groups) =>
		new() { Data = groups.Select(g => new NotificationGroupInfo { Id = g.Id, Name = g.Name, UserId = g.Owner, Recipients = [] }).ToList() };

	private static (NotificationGroupsController, OrganizationServiceFakes) Controller(PeerPermContext accountType)
	{
		var user = new UserInfo { UserId = 7, Username = "alice" };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user);
		// Group 5 is alice's and shows among the global ones too.
		fakes.Table["GetNotificationGroups"] = args => (int)args[0] == 1
			? Groups((5, "Alpha", 7), (8, "Mid", 1))
			: Groups((2, "Zeta", 7), (5, "Alpha", 7));
		fakes.Table["GetTinyUser"] = args => new TinyUser { UserId = (int)args[0], UserName = $"user{args[0]}" };
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, accountType)) }, fakes.Provider);
		return (new NotificationGroupsController(fakes.Provider, authorized), fakes);
	}

	[Fact]
	public async Task Global_groups_join_once_for_service_administrators_only_sorted_by_name_with_owner_names()
	{
		var (admin, adminFakes) = Controller(PeerPermContext.ServiceAdmin);
		var all = (await admin.GetAllNotificationGroups(null, true)).Data;

		// No user given: the signed-in user's groups.
		Assert.Equal(7, adminFakes.Calls.First(c => c.Name == "GetNotificationGroups").Args[0]);
		Assert.Equal(["Alpha", "Mid", "Zeta"], all.Select(g => g.Name));
		Assert.Equal(["user7", "user1", "user7"], all.Select(g => g.OwnerName));
		// Each owner's name is looked up once.
		Assert.Equal(2, adminFakes.Calls.Count(c => c.Name == "GetTinyUser"));

		// Not asked for, or asked by someone else: the user's own groups only.
		Assert.Equal(["Alpha", "Zeta"], (await Controller(PeerPermContext.ServiceAdmin).Item1.GetAllNotificationGroups(7, false)).Data.Select(g => g.Name));
		Assert.Equal(["Alpha", "Zeta"], (await Controller(PeerPermContext.Reseller).Item1.GetAllNotificationGroups(7, true)).Data.Select(g => g.Name));
	}
}
