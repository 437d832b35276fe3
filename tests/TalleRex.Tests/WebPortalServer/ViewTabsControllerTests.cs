using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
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
	private static ViewTabsController Controller(int notes)
	{
		var context = new PackageContext
		{
			GroupsArray = [],
			QuotasArray =
			[
				new() { QuotaName = "Documentation.Notes", QuotaAllocatedValue = notes, QuotaDescription = "Notes" },
				new() { QuotaName = "Documentation.Passwords", QuotaAllocatedValue = -1, QuotaDescription = "Passwords" },
				new() { QuotaName = "Documentation.Photos", QuotaAllocatedValue = 0, QuotaDescription = "Photos" },
			]
		};
		var proxies = Proxies(("Packages", new esPackages(Make<IPackageController>((name, _) =>
			name == nameof(IPackageController.GetPackageContext) ? context : throw new NotSupportedException(name)), null!, new SecurityContext(), null!)));
		return new ViewTabsController(proxies, null!, new PackageContextService(proxies, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }));
	}

	[Fact]
	public async Task The_device_details_tabs_are_those_that_the_spaces_documentation_quotas_allow()
	{
		var tabs = await Controller(10).GetDeviceViewTabs(5);

		Assert.Equal([DeviceViewTabs.General, DeviceViewTabs.Notes, DeviceViewTabs.Passwords, DeviceViewTabs.FileSharing], tabs);
	}

	[Fact]
	public async Task A_password_has_the_client_tabs_and_its_notes_tab_only_where_the_space_has_notes()
	{
		Assert.Equal([PasswordViewTab.General, PasswordViewTab.History, PasswordViewTab.ShareHistory, PasswordViewTab.Logs], await Controller(0).GetPasswordViewTabs(5));
		Assert.Contains(PasswordViewTab.Notes, await Controller(10).GetPasswordViewTabs(5));
	}
}
