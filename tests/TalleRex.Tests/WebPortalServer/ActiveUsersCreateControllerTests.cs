using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Creating a user: a user not yet created (id 0 or less) has no dates and the server is not asked,
/// an existing one gets its birth and hire dates each from its own property, and an unknown service
/// level has no licences with upgrades.
/// </summary>
public class ActiveUsersCreateControllerTests
{
	[Fact]
	public async Task Dates_are_read_per_property_for_existing_users_only_and_an_unknown_level_has_no_licences()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetOrganizationUserDateProperty"] = args => (UserProperty)args[1] == UserProperty.BirthDate ? new DateTime(1990, 5, 1) : new DateTime(2020, 1, 6);
		var controller = new ActiveUsersCreateController(fakes.Provider, null!, null!);

		// Not yet created: empty dates, nothing asked.
		var none = await controller.GetOrganizationUserDates(0);
		Assert.Null(none.BirthDate ?? none.HireDate);
		Assert.Empty(fakes.Calls);

		// Account 4: each date from its own property.
		var dates = await controller.GetOrganizationUserDates(4);
		Assert.Equal(((DateTime?)new DateTime(1990, 5, 1), (DateTime?)new DateTime(2020, 1, 6)), (dates.BirthDate, dates.HireDate));

		// An unknown level: no licences; a known one: its offers with upgrades.
		Assert.Empty(await controller.GetServiceLevelLicensesWithUpgrades(8));
		fakes.On("GetSupportServiceLevel", new ServiceLevel { LicenseOffersWithUpgrades = ["E3", "E5"] });
		Assert.Equal(["E3", "E5"], await controller.GetServiceLevelLicensesWithUpgrades(8));
	}
}
