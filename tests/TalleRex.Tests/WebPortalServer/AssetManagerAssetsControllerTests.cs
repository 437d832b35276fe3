using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Assets: no user means the signed-in one and the state asks for active, inactive or either; a
/// filter goes by type before category before section; a new asset carries its grants only when
/// authorization is required.
/// </summary>
public class AssetManagerAssetsControllerTests
{
	private static (AssetManagerAssetsController, OrganizationServiceFakes) Controller()
	{
		var user = new UserInfo { UserId = 7, Username = "alice" };
		var asset = new AssetManagerAsset { Id = 3, UserId = 7, Name = "Laptop", IsActive = true, DispositionStatus = AssetDispositionStatus.Issued, Properties = [], Tags = [], AccessItems = [] };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetAssets", new[] { asset })
			.On("GetAssetsByCategoryId", Array.Empty<AssetManagerAsset>());
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		return (new AssetManagerAssetsController(fakes.Provider, authorized), fakes);
	}

	[Fact]
	public async Task Assets_are_listed_for_the_state_asked_filtered_by_the_narrowest_choice_and_added_with_grants_only_under_authorization()
	{
		var (controller, fakes) = Controller();

		var assets = await controller.GetAssets(0, AssetState.Inactive);
		Assert.Equal(("Laptop", AssetDispositionStatusUi.Issued), (Assert.Single(assets).Name, assets[0].DispositionStatus));
		await controller.GetAssets(4, AssetState.All);
		Assert.Equal([(7, (bool?)false), (4, null)], fakes.Calls.Where(c => c.Name == "GetAssets").Select(c => ((int)c.Args[0], (bool?)c.Args[1])));

		// The category wins over the section; nothing chosen lists every asset.
		await controller.FilterAssets(7, new FilterAssetsModel { CategoryId = 2, SectionId = 5 });
		Assert.Equal(2, fakes.ArgsOf("GetAssetsByCategoryId")[1]);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "GetAssetsBySectionId");
		Assert.Single(await controller.FilterAssets(7, new FilterAssetsModel()));

		// The asset as the page shows it goes back, its grants with it only when authorization is required.
		assets[0].AccessItems = [new DocAccessItem { UserId = 8, Period = DocAccessPeriod.Hours12 }];
		await controller.AddAsset(assets[0]);
		assets[0].IsAuthorizationRequired = true;
		await controller.AddAsset(assets[0]);
		var added = fakes.Calls.Where(c => c.Name == "AddAsset").Select(c => (AssetManagerAsset)c.Args[0]).ToArray();
		Assert.Equal("Laptop", added[0].Name);
		Assert.DoesNotContain(added[0].AccessItems ?? [], a => a.AccessUserId == 8);
		Assert.Equal((8, 12), (Assert.Single(added[1].AccessItems).AccessUserId, added[1].AccessItems[0].ViewAvaialbleHours));
	}
}
