using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Opening one album of a user's gallery: an album the user may see is returned with its access items.
/// </summary>
public class DocGalleryControllerTests
{
	[Fact]
	public async Task A_private_album_the_user_has_access_to_is_returned()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAlbumsByUserId", new[] { new GalleryAlbumViewModel { Id = 7, UserId = 3, Name = "Site photos", IsPrivate = true } })
			.On("GetAccessItemsByLinkedItemIdAndLinkedItemType", new List<AccessItem>());
		var controller = new DocGalleryController(fakes.Provider, null!, null!);

		var album = await controller.GetAlbum(3, 7);

		Assert.Equal(("Site photos", true), (album.Name, album.IsAuthorizationRequired));
	}
}
