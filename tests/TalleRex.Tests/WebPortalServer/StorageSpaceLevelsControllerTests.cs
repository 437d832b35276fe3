using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A page of storage space levels is filtered and sorted by name unless the table says otherwise,
/// and marks the levels some storage space uses; a failed save is thrown with the Enterprise
/// Server's first error code.
/// </summary>
public class StorageSpaceLevelsControllerTests
{
	[Fact]
	public async Task Levels_page_by_name_and_tell_their_use_and_a_failed_save_throws_its_code()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetStorageSpaceLevelsPaged", new StorageSpaceLevelPaged { RecordsCount = 12, Levels = [new() { Id = 1, Name = "Gold" }, new() { Id = 2, Name = "Silver" }] })
			.On("SaveStorageSpaceLevel", new IntResult { IsSuccess = false, ErrorCodes = ["LEVEL_NAME_TAKEN"] });
		fakes.Table["GetStorageSpacesByLevelId"] = args => (int)args[0] == 2 ? new List<StorageSpace> { new() } : new List<StorageSpace>();
		var controller = new StorageSpaceLevelsController(fakes.Provider, null!, fakes.Provider);

		var page = await controller.GetStorageSpaceLevelPaged(new StorageSpaceLevelsTableFilter { FilterValue = "g", PageIndex = 2, PageSize = 5 });
		Assert.Equal(new object[] { "Name", "g", "Name", 10, 5 }, fakes.ArgsOf("GetStorageSpaceLevelsPaged"));
		Assert.Equal(12, page.Total);
		Assert.Equal([(1, false), (2, true)], page.Data.Select(l => (l.Id, l.IsInUse)));

		var error = await Assert.ThrowsAsync<ApiException>(() => controller.SaveStorageSpaceLevel(new StorageSpaceLevelUi { Name = "Gold" }, []));
		Assert.Contains("LEVEL_NAME_TAKEN", error.Message);
	}
}
