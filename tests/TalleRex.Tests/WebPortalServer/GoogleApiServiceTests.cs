using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Server.Services.Google;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Google shared-contacts sign-in of an organization: the authorization address carries the
/// organization's client id, the portal's own callback and the ids the callback needs, and the
/// refresh token is verified only when the organization has one.
/// </summary>
public class GoogleApiServiceTests
{
	[Fact]
	public async Task The_sign_in_address_names_the_portal_callback_and_the_token_is_verified_only_when_one_is_kept()
	{
		var settings = new OrganizationGeneralSettings { GoogleDomainSharedContactsSyncClientId = "client-1" };
		var fakes = new OrganizationServiceFakes().On("GetOrganizationGeneralSettingsExtended", settings);
		var service = new GoogleApiService(fakes.Provider);

		// The address asks for offline access on the portal's callback, with the user, space and organization as state,
		// and the nonce kept in the starting browser's cookie.
		var start = Request();
		var url = await service.GetAuthorizationUrl(5, 12, 40, start, "https://portal.example.com");
		Assert.StartsWith("https://accounts.google.com/o/oauth2/v2/auth?access_type=offline", url);
		Assert.Contains("&client_id=client-1&redirect_uri=https://portal.example.com/api/GoogleApiOAuth/&", url);
		Assert.EndsWith("&state=5,12,40," + start.Response.Headers.SetCookie.ToString().Split(';')[0].Split('=')[1], url);

		// No token kept: no verification is asked for.
		Assert.Equal(GoogleApiRefreshTokenState.NoRefreshTokenExists, await service.GetRefreshTokenState(40));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "VerifyOrgGoogleDomainSharedContactsSyncClientRefreshToken");

		// A kept token is verified by the Enterprise Server.
		settings.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken = true;
		Assert.Equal(GoogleApiRefreshTokenState.Failed, await service.GetRefreshTokenState(40));
		fakes.On("VerifyOrgGoogleDomainSharedContactsSyncClientRefreshToken", true);
		Assert.Equal(GoogleApiRefreshTokenState.Ok, await service.GetRefreshTokenState(40));
	}
}
