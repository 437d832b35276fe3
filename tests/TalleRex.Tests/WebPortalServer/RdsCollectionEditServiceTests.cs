using TalleRex.Core.WebPortal.Server.Services.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Editing an RDS collection: a message goes to the session its "computer:user:session" recipient
/// names, or to every session of the collection for the user ALL; a new local admin must already
/// be a collection user, or nothing is staged and the pending changes are reset.
/// </summary>
public class RdsCollectionEditServiceTests
{
	private static OrganizationUser User(int accountId) => new() { AccountId = accountId, AccountName = "u" + accountId };

	[Fact]
	public async Task Messages_reach_the_named_or_every_session_and_only_collection_users_become_local_admins()
	{
		var fakes = new OrganizationServiceFakes()
			.On("SendMessage", new ResultObject { IsSuccess = true })
			.On("GetRdsUserSessions", new List<RdsUserSession>
			{
				new() { HostServer = "rd1", UnifiedSessionId = "4", ItemId = 8 },
				new() { HostServer = "rd2", UnifiedSessionId = "9", ItemId = 8 },
			})
			.On("GetRdsLocalAdminsPaged", new OrganizationUsersPaged { PageUsers = [User(1)] })
			.On("GetRdsCollectionUsers", new List<OrganizationUser> { User(1), User(2) })
			.On("GetOrganizationUsersPagedSimple", new OrganizationUsersPaged { PageUsers = [User(1), User(2), User(3)] })
			.On("SaveRdsCollectionLocalAdmins", new ResultObject { IsSuccess = true });
		var service = new RdsCollectionEditService(fakes.Provider, null!);

		await service.SendRdsMessage(3, 5, "rd1:ann:2:extra", "hello");
		await service.SendRdsMessage(3, 5, "rd1:ALL:2", "hello");
		var sent = fakes.Calls.Where(c => c.Name == "SendMessage").Select(c => (RdsMessageRecipient[])c.Args[0]).ToArray();
		// One user: the parsed computer and session, in the organization given.
		Assert.Equal([("rd1", "2", 3)], sent[0].Select(r => (r.ComputerName, r.SessionId, r.ItemId)));
		// ALL: each session of the collection at its own host.
		Assert.Equal([("rd1", "4", 8), ("rd2", "9", 8)], sent[1].Select(r => (r.ComputerName, r.SessionId, r.ItemId)));
		// Fewer than three parts: refused before anything is sent.
		await Assert.ThrowsAsync<ApiException>(() => service.SendRdsMessage(3, 5, "rd1:ann", "hello"));
		Assert.Equal(2, fakes.Calls.Count(c => c.Name == "SendMessage"));

		// Account 3 is no collection user: the whole update is refused and the staged changes reset.
		var refused = await Assert.ThrowsAsync<ApiException>(() => service.UpdateRdsCollectionAdmins(3, 5, [2, 3]));
		Assert.Equal("Error.RDS_COLLECTION_ADMIN_NOT_COLLECTION_USER", Assert.Single(refused.Errors).Message);
		Assert.DoesNotContain(fakes.Calls, c => c.Name is "AddNewRdsLocalAdmins" or "RDSLocalAdminsMarkForDeletion" or "SaveRdsCollectionLocalAdmins");
		Assert.Equal(2, fakes.Calls.Count(c => c.Name == "RDSCollectionUsersResetLocalAdmins"));

		// Admins {1} to {2}: 1 is marked for deletion, 2 added, then both saved.
		await service.UpdateRdsCollectionAdmins(3, 5, [2]);
		Assert.Equal([1], ((List<OrganizationUser>)fakes.ArgsOf("RDSLocalAdminsMarkForDeletion")[1]).Select(u => u.AccountId));
		Assert.Equal([2], ((List<OrganizationUser>)fakes.ArgsOf("AddNewRdsLocalAdmins")[1]).Select(u => u.AccountId));
		Assert.Single(fakes.Calls, c => c.Name == "SaveRdsCollectionLocalAdmins");
	}
}
