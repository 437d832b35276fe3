using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A user's photo: read from the organization store first, then Microsoft Online, then the mail
/// server; a photo found past the store is copied back to all three.
/// </summary>
public class UserThumbnailPhotoServiceTests
{
	private static string[] Writes(OrganizationServiceFakes fakes) =>
		fakes.Calls.Where(c => c.Name is "SetUserThumbnailPhoto" or "UpdateUserThumbnailPhoto" or "SetPicture").Select(c => c.Interface).ToArray();

	[Fact]
	public async Task A_photo_found_past_the_organization_store_is_copied_back_to_every_place()
	{
		// Only the mail server has it: shown, and written to all three places.
		var fakes = new OrganizationServiceFakes().On("GetPicture", new BytesResult { Value = [1, 2, 3] });
		var photo = await new UserThumbnailPhotoService(fakes.Provider).GetThumbnailPhoto(4, 9);

		Assert.Equal("AQID", photo.Base64Image);
		Assert.Equal(["IOrganizationController", "IMicrosoftOnlineServicesController", "IExchangeServerController"], Writes(fakes));

		// The store has it: shown, the other places are not asked and nothing is written.
		fakes = new OrganizationServiceFakes().On("IOrganizationController.GetUserThumbnailPhoto", new byte[] { 7 });
		photo = await new UserThumbnailPhotoService(fakes.Provider).GetThumbnailPhoto(4, 9);

		Assert.Equal("Bw==", photo.Base64Image);
		Assert.Single(fakes.Calls);

		// No photo anywhere, or ids that name no account: no image and no write.
		fakes = new OrganizationServiceFakes().On("GetPicture", new BytesResult());
		Assert.Null((await new UserThumbnailPhotoService(fakes.Provider).GetThumbnailPhoto(4, 9)).Base64Image);
		Assert.Empty(Writes(fakes));
		Assert.Null((await new UserThumbnailPhotoService(fakes.Provider).GetThumbnailPhoto(0, 9)).Base64Image);
	}
}
