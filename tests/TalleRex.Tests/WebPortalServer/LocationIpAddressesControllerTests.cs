using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Virtualization;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A location's IP addresses: the page's sort column is renamed to the stored column (a known name,
/// else an address property of any case; no other text reaches the sort), and a comment on an
/// unallocated address is updated in place, keeping when it was last seen, or added.
/// </summary>
public class LocationIpAddressesControllerTests
{
	private static async Task<string> SortSent(OrganizationServiceFakes fakes, LocationIpAddressesController controller, string? orderBy)
	{
		fakes.Calls.Clear();
		await controller.GetOrganizationLoctionIpAddressesPaged(new LocationIpAddressTablePagedFilter { PackageId = 7, OrgItemId = 3, Id = 1, OrderBy = orderBy!, PageSize = 10 });
		return (string)fakes.ArgsOf("GetLocationPackageIPAddresses")[6];
	}

	[Fact]
	public async Task Sort_columns_are_mapped_or_refused_and_comments_are_updated_in_place_or_added()
	{
		var fakes = new OrganizationServiceFakes().On("GetLocationPackageIPAddresses", new PackageIPAddressesPaged { Items = [], Count = 0 });
		var controller = new LocationIpAddressesController(fakes.Provider, null!, new IpAddressService(fakes.Provider, new ServerFakes.Keys<IpAddressService>()));

		Assert.Equal("ExternalIP desc", await SortSent(fakes, controller, "IpAddress desc"));
		Assert.Equal("InternalIP", await SortSent(fakes, controller, "NatAddress"));
		Assert.Equal("Comments asc", await SortSent(fakes, controller, "comments asc"));
		Assert.Equal("", await SortSent(fakes, controller, null));
		await Assert.ThrowsAsync<InvalidOperationException>(() => SortSent(fakes, controller, "1;drop table x"));

		// A stored comment: updated, its last-seen time kept.
		var seen = new DateTime(2026, 3, 1);
		fakes.On("GetUnallocatedIPAddressesComment", new UnallocatedIPAddressComment { ID = 40, LastSeen = seen });
		await controller.SaveUnallocatedIPAddressComment(new UnallocatedIPAddressCommentUi { ItemId = 3, Id = 5, ExternalIp = "203.0.113.5", Comments = "printer" });
		Assert.Equal(new object[] { 3, 40, "printer", seen }, fakes.ArgsOf("UpdateUnallocatedIPAddressComment"));

		// None stored: a new one, never seen.
		fakes.Table.Remove("GetUnallocatedIPAddressesComment");
		await controller.SaveUnallocatedIPAddressComment(new UnallocatedIPAddressCommentUi { ItemId = 3, Id = 5, ExternalIp = "203.0.113.5", Comments = "printer" });
		var added = (UnallocatedIPAddressComment)fakes.ArgsOf("AddUnallocatedIPAddressComment")[0];
		Assert.Equal((3, "203.0.113.5", "printer", (DateTime?)null), (added.ItemID, added.ExternalIP, added.Comments, added.LastSeen));
	}
}
