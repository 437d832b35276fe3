using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// RDS for an organization: a server can be added while the plan's server quota is above the count
/// (or unlimited), a full user quota reads as its own error, and negative server ids are sent as
/// no server and no Azure service.
/// </summary>
public class RdsControllerTests
{
	private static RdsController Controller(OrganizationServiceFakes fakes) =>
		new(fakes.Provider, null!, new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }), null!);

	private static PackageContext Plan(int servers) => new()
	{
		GroupsArray = [],
		QuotasArray = [new QuotaValueInfo { QuotaName = "RDS.Servers", QuotaAllocatedValue = servers, QuotaTypeId = 2 }],
	};

	[Fact]
	public async Task Servers_follow_the_quota_a_full_user_quota_has_its_error_and_negative_ids_mean_none()
	{
		var fakes = new OrganizationServiceFakes().On("GetOrganizationRdsServersPaged", new RdsServersPaged { RecordsCount = 3 });

		// Three servers present: four allocated allow one more, three allow none, -1 is unlimited.
		Assert.True(await Controller(fakes.On("GetPackageContext", Plan(4))).CanAddServerToOrganization(3, 7));
		Assert.False(await Controller(fakes.On("GetPackageContext", Plan(3))).CanAddServerToOrganization(3, 7));
		Assert.True(await Controller(fakes.On("GetPackageContext", Plan(-1))).CanAddServerToOrganization(3, 7));
		// A plan without the quota never allows one.
		Assert.False(await Controller(fakes.On("GetPackageContext", new PackageContext { GroupsArray = [], QuotasArray = [] })).CanAddServerToOrganization(3, 7));
		var refused = await Assert.ThrowsAsync<ApiException>(() => Controller(fakes.On("GetPackageContext", Plan(3))).AddRdsServerToOrganization(3, 7, 9));
		Assert.Equal("Error.ADD_SERVER_NOT_ALLOWED", Assert.Single(refused.Errors).Message);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "AddRdsServerToOrganization");

		// The user quota reached has its own message; any other failure the general one.
		var controller = Controller(fakes);
		fakes.On("SetUserToRDSCollections", new ResultObject { IsSuccess = false, ErrorCodes = ["RDS_USERS_QUOTA_HAS_BEEN_REACHED: Exception of type 'System.Exception' was thrown.; "] });
		Assert.Equal("Error.RDS_USERS_QUOTA_HAS_BEEN_REACHED", Assert.Single((await Assert.ThrowsAsync<ApiException>(() => controller.SetAccountRdsCollections(3, 11, [1]))).Errors).Message);
		fakes.On("SetUserToRDSCollections", new ResultObject { IsSuccess = false, ErrorCodes = ["RDS_COLLECTION_NOT_FOUND"] });
		Assert.Equal("Error.ADD_USER_TO_RDS_COLLECTION", Assert.Single((await Assert.ThrowsAsync<ApiException>(() => controller.SetAccountRdsCollections(3, 11, [1]))).Errors).Message);

		// A negative server id is no server, a negative Azure service id 0; others pass as they are.
		await controller.RestartRdsServer(3, "rd1", -1, -1);
		await controller.RestartRdsServer(3, "rd1", 4, 5);
		Assert.Equal(new (int?, int?)[] { (null, 0), (4, 5) }, fakes.Calls.Where(c => c.Name == "RestartRdsServer").Select(c => ((int?)c.Args[2], (int?)c.Args[3])));
	}
}
