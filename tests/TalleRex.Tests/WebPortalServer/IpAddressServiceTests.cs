using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Adding a location's IP addresses: an end address or a prefix makes it a range, which picks the
/// message; nothing stored means the addresses already exist, and a failed call is an add error.
/// </summary>
public class IpAddressServiceTests
{
	[Fact]
	public async Task A_range_or_a_single_address_picks_its_message_and_nothing_stored_means_it_already_exists()
	{
		var fakes = new OrganizationServiceFakes().On("AddLocationIPAddresses", Array.Empty<int>());
		var service = new IpAddressService(fakes.Provider, new ServerFakes.Keys<IpAddressService>());

		var single = await Assert.ThrowsAsync<ApiException>(() => service.AddLocationIPAddresses(7, 3, 1, " 203.0.113.5 ", " ", null, null, null, null));
		var range = await Assert.ThrowsAsync<ApiException>(() => service.AddLocationIPAddresses(7, 3, 1, "203.0.113.0/28", null, null, null, null, null));

		Assert.Equal("Warning.LOCATION_IP_ADDRESS_ALREADY_EXISTS", Assert.Single(single.Errors).Message);
		Assert.Equal("Warning.LOCATION_IP_ADDRESSES_RANGE_ALREADY_EXISTS", Assert.Single(range.Errors).Message);
		// The addresses are sent trimmed.
		Assert.Equal(["203.0.113.5", ""], fakes.Calls.First(c => c.Name == "AddLocationIPAddresses").Args.Skip(3).Take(2));

		// A failed call: an add error that keeps the cause.
		fakes.Table["AddLocationIPAddresses"] = _ => throw new TimeoutException();
		var failed = await Assert.ThrowsAsync<ApiException>(() => service.AddLocationIPAddresses(7, 3, 1, "203.0.113.1", "203.0.113.9", null, null, null, null));
		Assert.Equal("Error.IP_ADD_IP_RANGE", Assert.Single(failed.Errors).Message);
		Assert.IsType<TimeoutException>(failed.InnerException);

		// Stored: no error.
		fakes.On("AddLocationIPAddresses", new[] { 12 });
		await service.AddLocationIPAddresses(7, 3, 1, "203.0.113.5", null, null, null, null, null);
	}
}
