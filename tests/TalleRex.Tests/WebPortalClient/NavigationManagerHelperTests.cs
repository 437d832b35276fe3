using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>NavigationManagerHelper (053): a signed-out user is sent to the login page with the page to come back to,
/// but not from the login page itself (no returnUrl nested in returnUrl).</summary>
public class NavigationManagerHelperTests
{
	[Fact]
	public void GoToLogin_CarriesTheCurrentPage_ButNotFromTheLoginPage()
	{
		var onPage = new TestNavigation("http://portal.test/SpaceExchangeServer/Users?orgItemId=5");
		var onLogin = new TestNavigation("http://portal.test/auth/login?returnUrl=%2FUsers");

		Assert.True(onPage.GoToLogin());
		Assert.False(onLogin.GoToLogin());

		Assert.Equal("http://portal.test/auth/login?returnUrl=%2FSpaceExchangeServer%2FUsers%3ForgItemId%3D5", onPage.Uri);
		Assert.Equal("http://portal.test/auth/login?returnUrl=%2FUsers", onLogin.Uri);
	}
}
