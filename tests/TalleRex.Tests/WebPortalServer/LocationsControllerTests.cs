using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Locations: a saved location is read back as stored (by the new id after an add, by its own id
/// after an update), an error code from the save becomes an ApiException before any read-back, a
/// missing location is an error, and the report and settings are named after the organization.
/// </summary>
public class LocationsControllerTests
{
	[Fact]
	public async Task Saved_locations_are_read_back_error_codes_throw_and_the_report_is_named_after_the_organization()
	{
		var fakes = new OrganizationServiceFakes()
			.On("AddOrganizationLocation", 12)
			.On("UpdateOrganizationLocation", 0)
			.On("GetOrganization", new Organization { OrganizationId = "acme" })
			.On("CheckRequiredManager", true);
		fakes.Table["GetOrganizationLocation"] = args => (int)args[1] is 12 or 5 ? new OrganizationLocation { Id = (int)args[1], LocationName = "stored" } : null;
		var controller = new LocationsController(fakes.Provider, null!, new LocationsService(fakes.Provider));

		// The add returns the location stored under the new id, the update the one under its own id.
		var added = await controller.AddOrganizationLocation(3, new OrganizationLocationUi { LocationName = "sent" });
		Assert.Equal((12, "stored"), (added.Id, added.LocationName));
		Assert.Equal(5, (await controller.UpdateOrganizationLocation(3, new OrganizationLocationUi { Id = 5 })).Id);
		Assert.Equal([12, 5], fakes.Calls.Where(c => c.Name == "GetOrganizationLocation").Select(c => (int)c.Args[1]));

		// A negative result is an error: thrown with its code, nothing read back.
		fakes.On("AddOrganizationLocation", -2701);
		var error = await Assert.ThrowsAsync<ApiException>(() => controller.AddOrganizationLocation(3, new OrganizationLocationUi()));
		Assert.Equal(-2701, Assert.Single(error.Errors).Code);
		Assert.Equal(2, fakes.Calls.Count(c => c.Name == "GetOrganizationLocation"));

		// A location that is not there is an error, not an empty one.
		await Assert.ThrowsAsync<Exception>(() => controller.GetOrganizationLocation(3, 99));

		// The report file and the settings carry the organization's id.
		Assert.Equal("LocationsReport_acme.xlsx", (await controller.GetLocationsReportForDownload(3)).Name);
		var settings = await controller.GetLocationDetailsSettings(3);
		Assert.Equal(("acme", true), (settings.OrganizationId, settings.RequireManager));
	}
}
