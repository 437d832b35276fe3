using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Importing Entra users: no organization (id 0) lists nothing without asking, the import runs as the
/// owner of the organization's package and an error code from it is thrown, and clearing the pending
/// flag writes the other settings back unchanged.
/// </summary>
public class O365UsersImportControllerTests
{
	[Fact]
	public async Task The_import_runs_as_the_package_owner_errors_throw_and_only_the_pending_flag_is_cleared()
	{
		var owner = new UserInfo { UserId = 7, Username = "reseller" };
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganization", new Organization { PackageId = 12 })
			.On("GetPackage", new PackageInfo { PackageId = 12, UserId = 7 })
			.On("GetUserById", owner)
			.On("RunImportAADUsersTask", 41)
			.On("GetOrganizationO365Settings", new OrganizationO365Settings { AADUsersImportPending = true, FullQuotaSubscription = true });
		var controller = new O365UsersImportController(fakes.Provider, null!);

		// Organization 0: nothing, and nothing asked.
		Assert.Empty(await controller.GetO365UsersForImport(0));
		Assert.Empty(await controller.GetAlternateEmailsForAllUsers(0));
		Assert.Empty(fakes.Calls);

		// The task runs as the package's owner, user 7, who was looked up by the package's user id.
		Assert.Equal(41, await controller.RunImportAadUsersTask(3, [new ExchangeAccountUi { AccountName = "ann", AccountStatus = ExchangeAccountStatusUi.Active }], 1, 2, true));
		Assert.Equal(7, fakes.ArgsOf("GetUserById")[0]);
		Assert.Same(owner, fakes.ArgsOf("RunImportAADUsersTask")[4]);

		// A negative answer is an error.
		fakes.On("RunImportAADUsersTask", -2900);
		Assert.Equal(-2900, Assert.Single((await Assert.ThrowsAsync<ApiException>(() => controller.RunImportAadUsersTask(3, [], 1, 2, false))).Errors).Code);

		// Clearing: pending off, the subscription setting kept.
		await controller.ClearAADUsersImportPending(3);
		var saved = (OrganizationO365Settings)fakes.ArgsOf("UpdateOrganizationO365Settings")[1];
		Assert.Equal((false, true), (saved.AADUsersImportPending, saved.FullQuotaSubscription));
	}
}
