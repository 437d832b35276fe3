using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.EnterpriseServer.Base.Packages;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A plan's quota usages list, for every quota asked, in the order asked, only the spaces that use
/// the quota.
/// </summary>
public class PackageQuotasControllerTests
{
	[Fact]
	public async Task Plan_usages_keep_only_the_spaces_using_each_quota_in_the_order_asked()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetPlanQuotaUsage"] = args => (int)args[1] == 1
			? new[] { new HostingPlanQuotaUsage { PackageId = 10, QuotaName = "Web.Sites", Usages = 2 }, new HostingPlanQuotaUsage { PackageId = 11, QuotaName = "Web.Sites", Usages = 0 } }
			: new[] { new HostingPlanQuotaUsage { PackageId = 12, QuotaName = "FTP.Accounts", Usages = 1 } };
		var service = new PackageQuotasService(null!, fakes.Provider, new ServerFakes.Keys<PackageQuotasService>());
		var controller = new PackageQuotasController(service, fakes.Provider, null!);

		var usages = await controller.GetHostingPlanQuotasUsages(5, [2, 1]);

		// The unused space 11 is left out; quota 2's space comes first, as asked.
		Assert.Equal([(12, 1), (10, 2)], usages.Select(u => (u.PackageId, u.Usages)));
	}
}
