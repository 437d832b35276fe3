using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The User Role bulk action: each account once, in chunks of 25; every account gets an outcome, and a
/// provider failure after the first chunk leaves the rest reported as not processed.
/// </summary>
public class UserActionsServiceTests
{
	private static UserActionsService Service(OrganizationServiceFakes fakes) =>
		new(fakes.Provider, new Keys<UserActionsService>(), null!, new HttpContextAccessor(), null!, null!, NullLogger<UserActionsService>.Instance);

	// Every account of a chunk succeeds, but account 7 has a failed setting and account 8 no outcome;
	// the chunk of the given number throws.
	private static OrganizationServiceFakes Provider(int? failingChunk = null)
	{
		var fakes = new OrganizationServiceFakes();
		var chunk = 0;
		fakes.Table["AssignUserRoleBulk"] = args =>
		{
			if (chunk++ == failingChunk)
				throw new InvalidOperationException("provider down");
			return ((List<int>)args[1]).Where(id => id != 8)
				.Select(id => new UserRoleBulkResult { AccountId = id, Success = true, Failed = id == 7 ? new List<string> { "Licence E3", " " } : new List<string>() })
				.ToList();
		};
		return fakes;
	}

	// 55 accounts, one of them twice, and ids that name no account.
	private static DoActionOptions Assign() => new()
	{
		SelectedAction = UserActionTypes.AssignUserRole, UserRoleId = 5, OrgItemId = 3, AccountIds = [.. Enumerable.Range(1, 55), 3, 0, -1],
	};

	[Fact]
	public async Task Accounts_go_once_in_chunks_and_a_failure_after_the_first_chunk_marks_the_rest_not_processed()
	{
		var fakes = Provider();
		var result = await Service(fakes).DoUserRoleBulkAction(Assign());

		Assert.Equal([25, 25, 5], fakes.Calls.Where(c => c.Name == "AssignUserRoleBulk").Select(c => ((List<int>)c.Args[1]).Count));
		Assert.Equal(Enumerable.Range(1, 55), result.Users.Select(u => u.AccountId));
		Assert.Equal([7, 8], result.Users.Where(u => !u.Success).Select(u => u.AccountId));
		// A failed setting is its own detail (blank ones dropped); no outcome gets the generic message.
		Assert.Equal(["Licence E3"], result.Users.Single(u => u.AccountId == 7).Failed);
		Assert.Equal("Error.UserRolesUser", result.Users.Single(u => u.AccountId == 8).Message);

		// The second chunk fails: the first keeps its outcomes, the other 30 are not processed.
		var partial = await Service(Provider(failingChunk: 1)).DoUserRoleBulkAction(Assign());
		Assert.Equal(55, partial.Users.Count);
		Assert.True(partial.Users[0].Success);
		Assert.All(partial.Users.Skip(25), u => Assert.Equal((false, "Error.UserRolesNotProcessed"), (u.Success, u.Message)));
		// The first chunk fails: nothing was changed and the failure goes to the caller.
		await Assert.ThrowsAsync<InvalidOperationException>(() => Service(Provider(failingChunk: 0)).DoUserRoleBulkAction(Assign()));
	}

	[Fact]
	public async Task Disable_sign_in_sends_the_dialog_s_clean_up_options_for_each_account()
	{
		var fakes = new OrganizationServiceFakes();
		await Service(fakes).DoAction(new DoActionOptions
		{
			SelectedAction = UserActionTypes.DisableSignIn, OrgItemId = 3, AccountIds = [6, 7],
			DisableUserOptionsUi = new DisableUserOptionsUi { RemoveAllMobileDevices = true, RevokeAllSessions = true },
		});

		var sent = fakes.Calls.Where(c => c.Name == "DisableOrganizationUserAccountExt").ToList();
		Assert.Equal([6, 7], sent.Select(c => (int)c.Args[1]));
		Assert.All(sent.Select(c => (DisableUserOptions)c.Args[2]), o => Assert.True(o.DisableUser == true && o.RemoveAllMobileDevices == true && o.RevokeAllSessions == true));
	}

	[Fact]
	public async Task The_folder_dialog_s_two_quota_choices_schedule_a_soft_and_a_hard_personal_folder()
	{
		var user = new UserInfo { UserId = 7, Username = "alice" };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user)
			.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics { AllocatedEnterpriseStoragePersonalFolders = -1, AllocatedEnterpriseStoragePersonalFoldersSpaces = -1 });
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		var service = new UserActionsService(fakes.Provider, new Keys<UserActionsService>(), authorized, new HttpContextAccessor(), null!, null!, NullLogger<UserActionsService>.Instance);

		foreach (var quota in new[] { FolderQuotaType.ActiveSync, FolderQuotaType.Office365 })
			await service.DoAction(new DoActionOptions { SelectedAction = UserActionTypes.EnablePersonalFolder, OrgItemId = 3, PackageId = 2, AccountIds = [5], FolderLimitSize = 1, FolderQuotaType = quota });

		Assert.Equal(["False", "True"], fakes.Calls.Where(c => c.Name == "AddScheduleWithNoRestrictions")
			.Select(c => ((ScheduleInfo)c.Args[0]).Parameters.Single(p => p.ParameterId == "FOLDER_QUOTA_TYPE").ParameterValue));
	}

	[Fact]
	public async Task A_sync_to_microsoft_365_counts_only_the_accounts_not_yet_there_against_the_quota()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPackageContext", new PackageContext { GroupsArray = [new HostingPlanGroupInfo { GroupName = "MicrosoftOnlineServices" }], QuotasArray = [] })
			.On("GetOrganizationStatistics", new OrganizationStatistics { AllocatedO365Users = 20, O365Users = 19 })
			.On("RunSyncUsersWithO365Task", 1);
		var service = new UserActionsService(fakes.Provider, new Keys<UserActionsService>(), null!, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, null!, null!, NullLogger<UserActionsService>.Instance);
		var sync = new DoActionOptions { SelectedAction = UserActionTypes.SyncO365, OrgItemId = 3, PackageId = 2, AccountIds = [5, 6] };

		// 19 of 20 seats used: two accounts already in Microsoft 365 take no new seat and are synced.
		fakes.On("GetAccountById", new OrganizationUser { IsO365Account = true });
		Assert.Equal(MessageType.Success, (await service.DoAction(sync)).Type);

		// Two accounts not there yet would need 21 seats: refused, and nothing is started.
		fakes.On("GetAccountById", new OrganizationUser { IsO365Account = false });
		fakes.Calls.Clear();
		Assert.Equal(MessageType.Error, (await service.DoAction(sync)).Type);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "RunSyncUsersWithO365Task");
	}
}
