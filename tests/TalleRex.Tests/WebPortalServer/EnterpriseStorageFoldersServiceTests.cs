using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An organization's cloud folders: the server sorts and pages them, except by size, which it can't
/// sort: then every folder is fetched and sorted by used space and paged here. The total is that of all the folders.
/// </summary>
public class EnterpriseStorageFoldersServiceTests
{
	[Fact]
	public async Task Folders_sorted_by_size_are_fetched_whole_then_sorted_by_used_space_and_paged_here()
	{
		var fakes = new OrganizationServiceFakes().On("GetEnterpriseFoldersPaged", new SystemFilesPaged
		{
			RecordsCount = 7,
			PageItems =
			[
				new SystemFile { Name = "half", Size = 50, FRSMQuotaMB = 100 },
				new SystemFile { Name = "full", Size = 90, FRSMQuotaMB = 100 },
				new SystemFile { Name = "empty", Size = 0, FRSMQuotaMB = 100 },
			],
		});
		var service = new EnterpriseStorageFoldersService(fakes.Provider, null!);

		// By size, descending: all rows asked for unsorted, then the window taken from the sorted list.
		var bySize = await service.GetEnterpriseCloudFoldersPaged(3, "f", 2, 1, "Size DESC");
		Assert.Equal(["half", "empty"], bySize.Data.Select(f => f.Name));
		Assert.Equal(3, bySize.Total);
		Assert.Equal(new object?[] { 3, true, true, 0, "f", null, 0, int.MaxValue, false }, fakes.Calls.Single().Args);

		// A size column without a direction sorts ascending.
		Assert.Equal(["empty", "half", "full"], (await service.GetEnterpriseCloudFoldersPaged(3, null, 10, 0, "Size")).Data.Select(f => f.Name));

		// Any other column: the server's sorted page is returned as it comes, with the server's count of all rows.
		fakes.Calls.Clear();
		var byName = await service.GetEnterpriseCloudFoldersPaged(3, null, 2, 4, "Name");
		Assert.Equal(["half", "full", "empty"], byName.Data.Select(f => f.Name));
		Assert.Equal(7, byName.Total);
		Assert.Equal(new object?[] { "Name", 4, 2 }, fakes.Calls.Single().Args[5..8]);
	}
}
