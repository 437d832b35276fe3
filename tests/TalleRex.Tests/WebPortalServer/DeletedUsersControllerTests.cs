using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Deleted users: when the recycle bin can't be asked, a user deleted under 30 days ago still counts
/// as restorable; an offer is busy when a scheduled or a running licence task matches its id taken
/// literally; and seats must be bought unless the subscription is known to hold the full quota.
/// </summary>
public class DeletedUsersControllerTests
{
	[Fact]
	public async Task Restorable_busy_offers_and_seat_purchase_are_decided_from_what_the_server_knows()
	{
		// The recycle bin answers: its answer stands.
		var fakes = new OrganizationServiceFakes().On("IsUserRestorableFromAzureRecycleBin", true);
		Assert.True(await new DeletedUsersController(fakes.Provider, null!).IsUserRestorable(3, 4));

		// It fails: the local deletion date decides.
		fakes = new OrganizationServiceFakes();
		fakes.Table["IsUserRestorableFromAzureRecycleBin"] = _ => throw new InvalidOperationException("no tenant");
		fakes.Table["GetOrganizationDeletedUser"] = args => (int)args[1] switch
		{
			4 => new OrganizationDeletedUser { DeletedOn = DateTime.Now.AddDays(-29) },
			5 => new OrganizationDeletedUser { DeletedOn = DateTime.Now.AddDays(-31) },
			_ => null,
		};
		var controller = new DeletedUsersController(fakes.Provider, null!);
		Assert.Equal((true, false, false), (await controller.IsUserRestorable(3, 4), await controller.IsUserRestorable(3, 5), await controller.IsUserRestorable(3, 6)));

		// Busy offers: scheduled (A.1) or running (B+); the ids are escaped, and empty ones skipped.
		fakes = new OrganizationServiceFakes();
		fakes.Table["CheckExistenceActiveScheduleTaskForProcessLicenses"] = args => (string)args[1] == @"A\.1";
		fakes.Table["CheckExistenceActiveTaskForProcessLicenses"] = args => (string)args[1] == @"B\+";
		controller = new DeletedUsersController(fakes.Provider, null!);
		Assert.Equal(["A.1", "B+"], await controller.GetOffersWithLicenseOperationInProgress(3, ["A.1", "", "B+", "C", null!]));
		Assert.Empty(await controller.GetOffersWithLicenseOperationInProgress(3, null!));

		// Seats: only a known full-quota subscription needs none.
		Assert.True(await controller.IsSeatPurchaseRequired(3));
		fakes.On("GetOrganizationO365Settings", new OrganizationO365Settings { FullQuotaSubscription = true });
		Assert.False(await controller.IsSeatPurchaseRequired(3));

		// A listed deleted user whose account record is gone has no user, and one of the default location is shown so.
		fakes.On("GetOrganizationDeletedUsersPaged", new OrganizationDeletedUsersPaged
		{
			PageDeletedUsers = [new OrganizationDeletedUser { AccountId = 4 }, new OrganizationDeletedUser { AccountId = 5, User = new OrganizationUser { OrganizationLocationId = 0, OrganizationLocationName = "HQ" } }],
		});
		var rows = await controller.GetDeletedUsersAll(3);
		Assert.Null(rows[0].User);
		Assert.Equal("Default", rows[1].User!.OrganizationLocationName);
	}
}
