using TalleRex.Core.WebPortal.Server.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Personal folders: a folder can become personal only while no personal folder has its path, and
/// removing a personal folder either deletes it or, keeping its data, unmaps its drive and then
/// detaches it, only once the unmapping succeeded.
/// </summary>
public class PersonalFolderControllerTests
{
	[Fact]
	public async Task Free_folders_are_matched_by_path_and_removal_deletes_or_detaches_after_unmapping()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetEnterpriseFoldersPaged", new SystemFilesPaged { PageItems = [new SystemFile { Name = "Ann", FullName = @"\\s\Ann" }, new SystemFile { Name = "Bob", FullName = @"\\s\Bob" }] })
			.On("GetPersonalFoldersPaged", new SystemFilesPaged { PageItems = [new SystemFile { Name = "Other", FullName = @"\\s\Ann" }] })
			.On("GetPersonalFolder", new SystemFile { Id = 9, Name = "Bob" })
			.On("DeletePersonalFolder", new ResultObject { IsSuccess = true });
		var controller = new PersonalFolderController(fakes.Provider, null!, null!);

		// Ann's path is someone's personal folder already, whatever its name there.
		Assert.Equal(["Bob"], await controller.GetExistingFolders(1));

		// Deleting removes the folder itself.
		await controller.DeleteFolder(1, 2, delete: true);
		Assert.Equal([1, 2, "Bob"], fakes.ArgsOf("DeletePersonalFolder"));

		// Keeping the data: the drive is unmapped, then the folder detached.
		fakes.On("DeleteMappedDrive", new ResultObject { IsSuccess = true });
		await controller.DeleteFolder(1, 2, delete: false);
		Assert.Equal([9], fakes.ArgsOf("DetachFolder"));

		// A failed unmapping fails the request and leaves the folder attached.
		fakes.On("DeleteMappedDrive", new ResultObject { IsSuccess = false });
		await Assert.ThrowsAsync<ApiException>(() => controller.DeleteFolder(1, 2, delete: false));
		Assert.Single(fakes.Calls, c => c.Name == "DetachFolder");
	}
}
