using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The storage migration wizard: spaces are offered by owner and space name under a "user|space" key,
/// and the websites to migrate are filtered by name, sorted by the chosen column and paged here, the
/// total counting every match.
/// </summary>
public class StorageSpaceMigrationsControllerTests
{
	private static StorageSpaceMigrationsController Controller(OrganizationServiceFakes fakes) => new(fakes.Provider, null!, fakes.Provider);

	[Fact]
	public async Task Spaces_are_named_by_their_owner_and_keyed_by_owner_and_space()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetUsers", new List<UserInfo> { new() { UserId = 3, Username = "zoe" }, new() { UserId = 4, Username = "adam" } })
			.On("GetPackagePackages", new List<PackageInfo> { new() { UserId = 3, PackageId = 10, PackageName = "Web" }, new() { UserId = 4, PackageId = 11, PackageName = "Mail" } });

		var packages = (await Controller(fakes).GetPackagePackages()).ToArray();

		Assert.Equal(["adam (Mail)", "zoe (Web)"], packages.Select(p => p.Name));
		Assert.Equal(["4|11", "3|10"], packages.Select(p => p.Id));
	}

	[Fact]
	public async Task Websites_are_filtered_sorted_and_paged_with_the_total_of_all_matches()
	{
		var fakes = new OrganizationServiceFakes().On("GetMigrationWebsites", new List<SpaceMigrationWebsite>
		{
			new SpaceMigrationWebsite { Id = 1, Name = "shop.example", StorageSpaceId = 3 },
			new SpaceMigrationWebsite { Id = 2, Name = "blog.example", StorageSpaceId = 1 },
			new SpaceMigrationWebsite { Id = 3, Name = "mail.test", StorageSpaceId = 2 },
			new SpaceMigrationWebsite { Id = 4, Name = "api.example", StorageSpaceId = 2 }
		});

		// The second page of two, of the "example" sites by storage space: 1, 2, 3 gives site 1 alone.
		var page = await Controller(fakes).GetMigrationWebsites(new StorageSpaceWebsitesTableFilter
			{ PackageId = 12, FilterValue = "example", OrderBy = "StorageSpaceId", PageIndex = 1, PageSize = 2 });

		Assert.Equal(3, page.Total);
		Assert.Equal([1], page.Data.Select(w => w.Id));
		Assert.Equal(12, fakes.ArgsOf("GetMigrationWebsites")[0]);
	}
}
