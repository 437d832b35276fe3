using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Storage spaces: the drive list opens the folder tree down to a chosen path, and a save edits the
/// stored space (or a new one) with the form's values, its FSRM quota type translated, and refuses with
/// the Enterprise Server's first error.
/// </summary>
public class StorageSpacesControllerTests
{
	// Drives C: and D:; the subfolders of a path are its full paths, as the server gives them.
	private static (StorageSpacesController, OrganizationServiceFakes) Controller(IntResult saved)
	{
		var folders = new Dictionary<string, string[]>
		{
			[@"D:\"] = [@"D:\Apps", @"D:\Data"],
			[@"D:\Data"] = [@"D:\Data\Web", @"D:\Data\Mail"],
			[@"D:\Data\Web"] = []
		};
		var fakes = new OrganizationServiceFakes()
			.On("GetDriveLetters", new[] { new SystemFile { Name = @"C:\" }, new SystemFile { Name = @"D:\" } })
			.On("GetStorageSpaceById", new StorageSpace { Id = 7, Name = "Old", VolumeId = 3, Path = @"D:\Old" })
			.On("SaveStorageSpace", saved);
		fakes.Table["GetSystemSubFolders"] = args => folders[(string)args[1]].Select(f => new SystemFile { Name = f }).ToArray();
		return (new StorageSpacesController(fakes.Provider, null!, fakes.Provider), fakes);
	}

	[Fact]
	public async Task The_drive_tree_opens_down_to_the_chosen_folder()
	{
		var (controller, _) = Controller(new IntResult { IsSuccess = true });

		var drives = await controller.GetDriveLetters(5, @"D:\Data\Web");

		// Drives are named by their letter; only the drive and folders on the way are opened.
		Assert.Equal(["C:", "D:"], drives.Select(d => d.Name));
		Assert.Null(drives[0].Children);
		var data = drives[1].Children.Single(c => c.IsExpanded);
		Assert.Equal((@"D:\Data", "Data"), (data.Path, data.Name));
		var web = data.Children.Single(c => c.IsSelected);
		Assert.Equal((@"D:\Data\Web", "Web"), (web.Path, web.Name));
		Assert.False(web.IsExpanded);
	}

	[Fact]
	public async Task A_save_edits_the_stored_space_with_the_quota_type_translated_and_refuses_with_the_first_error()
	{
		// An edit: the stored space keeps what the form does not carry.
		var (controller, fakes) = Controller(new IntResult { IsSuccess = true, Value = 7 });
		Assert.Equal(7, await controller.SaveStorageSpace(new StorageSpaceUi { Id = 7, Name = "New", ServiceId = 2, Path = @"E:\New", FsrmQuotaType = FolderQuotaType.Soft }));
		var saved = (StorageSpace)fakes.ArgsOf("SaveStorageSpace")[0];
		Assert.Equal((7, "New", 2, @"E:\New", 3, QuotaType.Soft), (saved.Id, saved.Name, saved.ServiceId, saved.Path, saved.VolumeId, saved.FsrmQuotaType));

		// A new space: nothing is read first.
		(controller, fakes) = Controller(new IntResult { IsSuccess = true, Value = 8 });
		await controller.SaveStorageSpace(new StorageSpaceUi { Name = "Fresh", FsrmQuotaType = FolderQuotaType.Hard });
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "GetStorageSpaceById");
		Assert.Equal((0, QuotaType.Hard), (((StorageSpace)fakes.ArgsOf("SaveStorageSpace")[0]).Id, ((StorageSpace)fakes.ArgsOf("SaveStorageSpace")[0]).FsrmQuotaType));

		// Any other quota type is refused before a save; a refused save gives its first error.
		(controller, fakes) = Controller(new IntResult { ErrorCodes = ["PATH_IN_USE", "OTHER"] });
		await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => controller.SaveStorageSpace(new StorageSpaceUi { FsrmQuotaType = FolderQuotaType.Extensible }));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "SaveStorageSpace");
		var error = await Assert.ThrowsAsync<ApiException>(() => controller.SaveStorageSpace(new StorageSpaceUi { FsrmQuotaType = FolderQuotaType.Hard }));
		Assert.Equal("PATH_IN_USE", Assert.Single(error.Errors).Message);
	}
}
