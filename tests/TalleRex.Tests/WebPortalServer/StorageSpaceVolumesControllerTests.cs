using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Saving a storage volume renames it only when its name changed and resizes it only when a size
/// changed; a failed rename stops the save with the Enterprise Server's first error.
/// </summary>
public class StorageSpaceVolumesControllerTests
{
	private static (StorageSpaceVolumesController, OrganizationServiceFakes) Controller(bool renames = true)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetStorageVolumeById", new StorageVolume { Id = 4, Name = "Data", SizeBytesPerformance = 10, SizeBytesCapacity = 100 })
			.On("ResizeStorageVolume", new IntResult { IsSuccess = true })
			.On("RenameStorageVolume", renames ? new IntResult { IsSuccess = true } : new IntResult { ErrorCodes = ["VOLUME_IN_USE", "OTHER"] });
		return (new StorageSpaceVolumesController(fakes.Provider, null!, fakes.Provider), fakes);
	}

	[Fact]
	public async Task A_save_renames_and_resizes_only_what_changed()
	{
		// A new capacity: one resize with both sizes, performance first; no rename.
		var (controller, fakes) = Controller();
		await controller.SaveStorageVolume(new StorageVolumeUi { Id = 4, Name = "Data", SizeBytesPerformance = 10, SizeBytesCapacity = 200 });
		Assert.Equal(new object[] { 4, 10L, 200L }, fakes.ArgsOf("ResizeStorageVolume"));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "RenameStorageVolume");

		// A new name: a rename and no resize.
		(controller, fakes) = Controller();
		await controller.SaveStorageVolume(new StorageVolumeUi { Id = 4, Name = "Archive", SizeBytesPerformance = 10, SizeBytesCapacity = 100 });
		Assert.Equal(new object[] { 4, "Archive" }, fakes.ArgsOf("RenameStorageVolume"));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "ResizeStorageVolume");

		// A refused rename: the first error and nothing resized.
		(controller, fakes) = Controller(renames: false);
		var error = await Assert.ThrowsAsync<ApiException>(() =>
			controller.SaveStorageVolume(new StorageVolumeUi { Id = 4, Name = "Archive", SizeBytesPerformance = 10, SizeBytesCapacity = 200 }));
		Assert.Equal("VOLUME_IN_USE", Assert.Single(error.Errors).Message);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "ResizeStorageVolume");
	}
}
