using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Remote AD: a user's manager is found among the device's imported users by principal name in any
/// letter case, but only one mapped to an account; of the organization's devices only those running
/// remote AD are listed.
/// </summary>
public class RemoteAdControllerTests
{
	[Fact]
	public async Task The_manager_is_a_mapped_imported_user_and_only_remote_ad_devices_are_listed()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetRemoteAdUsersPaged", new RemoteAdUsersPaged
			{
				Items =
				[
					new RemoteAdUser { UserPrincipalName = "boss@contoso.test", MappedAccountId = 0 },
					new RemoteAdUser { UserPrincipalName = "Boss@Contoso.test", MappedAccountId = 17 },
					new RemoteAdUser { UserPrincipalName = "lead@contoso.test", MappedAccountId = 0 },
				],
			})
			.On("GetDevicesPaged", new DevicesPaged { Items = [new DeviceInfo { ID = 1, IsRemoteAd = true }, new DeviceInfo { ID = 2 }, new DeviceInfo { ID = 3, IsRemoteAd = true }] });
		var controller = new RemoteAdController(fakes.Provider, null!);

		Assert.Equal(17, (await controller.GetMappedManager(5, "BOSS@contoso.test"))!.MappedAccountId);
		// Only in the directory, not mapped: no manager.
		Assert.Null(await controller.GetMappedManager(5, "lead@contoso.test"));
		// Imported users of the device, one page of all of them.
		var query = fakes.Calls.First(c => c.Name == "GetRemoteAdUsersPaged").Args;
		Assert.Equal((5, true, 0, int.MaxValue), ((int)query[0], (bool)query[1], (int)query[5], (int)query[6]));

		Assert.Equal([1, 3], (await controller.GetRemoteAdDevices(3)).Select(d => d.Id));
	}
}
