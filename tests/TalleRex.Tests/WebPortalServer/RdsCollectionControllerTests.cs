using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An RDS collection's applications: a full-desktop entry is no remote application but switches the
/// full desktop on, with its multi-monitor choice; and a collection's profile disk is on exactly
/// when a profile disk record exists.
/// </summary>
public class RdsCollectionControllerTests
{
	[Fact]
	public async Task The_full_desktop_entry_sets_the_desktop_and_the_profile_disk_is_on_when_it_exists()
	{
		var fakes = new OrganizationServiceFakes().On("SetRemoteApplicationsToRdsCollection", new ResultObject { IsSuccess = true });
		var controller = new RdsCollectionController(fakes.Provider, null!, null!);

		await controller.UpdateRdsCollectionRemoteApplications(new EditCollectionAppsUi
		{
			OrgItemId = 3, CollectionId = 5,
			CollectionApps =
			[
				new RemoteApplicationUi { Alias = "word", DisplayName = "Word" },
				new RemoteApplicationUi { Alias = "desktop", IsFullDesktop = true, FullDesktopUseMultimoninor = true },
				new RemoteApplicationUi { Alias = "excel", DisplayName = "Excel" },
			],
		});

		var desktop = (RdsFullDesktopSettings)fakes.ArgsOf("SetFullDesktopSettings")[2];
		Assert.Equal((true, true), (desktop.Enabled, desktop.UseMultimoninor));
		Assert.Equal(["word", "excel"], ((IEnumerable<RemoteApplication>)fakes.ArgsOf("SetRemoteApplicationsToRdsCollection")[2]).Select(a => a.Alias));

		// No full-desktop entry: the desktop is switched off; a failed save of the apps is an error.
		fakes = new OrganizationServiceFakes().On("SetRemoteApplicationsToRdsCollection", new ResultObject { IsSuccess = false, ErrorCodes = ["RDS_APPS"] });
		controller = new RdsCollectionController(fakes.Provider, null!, null!);
		var error = await Assert.ThrowsAsync<ApiException>(() => controller.UpdateRdsCollectionRemoteApplications(new EditCollectionAppsUi { CollectionApps = [new RemoteApplicationUi { Alias = "word" }] }));
		Assert.Equal("RDS_APPS", Assert.Single(error.Errors).Message);
		Assert.False(((RdsFullDesktopSettings)fakes.ArgsOf("SetFullDesktopSettings")[2]).Enabled);

		// Profile disk: a stored record (even one saved as off) means on; none means a default, off.
		fakes = new OrganizationServiceFakes().On("GetRdsCollectionProfileDisk", new RdsCollectionProfileDisk { MaxUserProfileDiskSizeGB = 20, DiskPath = "disks" });
		var disk = await new RdsCollectionController(fakes.Provider, null!, null!).GetRdsCollectionProfileDisk(3, 5);
		Assert.Equal((true, 20, "disks", 5, 3), (disk.Enabled, disk.MaxUserProfileDiskSizeGB, disk.DiskPath, disk.RdsCollectionId, disk.OrgItemId));
		disk = await new RdsCollectionController(new OrganizationServiceFakes().Provider, null!, null!).GetRdsCollectionProfileDisk(3, 5);
		Assert.Equal((false, 1, 5), (disk.Enabled, disk.MaxUserProfileDiskSizeGB, disk.RdsCollectionId));
	}
}
