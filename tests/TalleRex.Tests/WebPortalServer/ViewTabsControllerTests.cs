using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Controllers.ViewTabs;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Packages;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The device details page opens with the tabs that its space's documentation quotas allow (the general tab always).
/// </summary>
public class ViewTabsControllerTests
{
	[Fact]
	public async Task The_device_details_tabs_are_those_that_the_spaces_documentation_quotas_allow()
	{
		var context = new PackageContext
		{
			GroupsArray = [],
			QuotasArray =
			[
				new() { QuotaName = "Documentation.Notes", QuotaAllocatedValue = 10, QuotaDescription = "Notes" },
				new() { QuotaName = "Documentation.Passwords", QuotaAllocatedValue = -1, QuotaDescription = "Passwords" },
				new() { QuotaName = "Documentation.Photos", QuotaAllocatedValue = 0, QuotaDescription = "Photos" },
			]
		};
		var proxies = Proxies(("Packages", new esPackages(Make<IPackageController>((name, _) =>
			name == nameof(IPackageController.GetPackageContext) ? context : throw new NotSupportedException(name)), null!, new SecurityContext(), null!)));
		var controller = new ViewTabsController(proxies, null!, new PackageContextService(proxies, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }));

		var tabs = await controller.GetDeviceViewTabs(5);

		Assert.Equal([DeviceViewTabs.General, DeviceViewTabs.Notes, DeviceViewTabs.Passwords, DeviceViewTabs.FileSharing], tabs);
	}
}
