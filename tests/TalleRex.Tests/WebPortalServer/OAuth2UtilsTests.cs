using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The OAuth response check: an error in the response becomes an API error, its description the message.
/// </summary>
public class OAuth2UtilsTests
{
	[Fact]
	public void An_error_in_the_auth_response_throws_with_its_name_and_description()
	{
		// No error option: nothing is thrown.
		OAuth2Utils.CheckErrorsInAuthResponse(["code=abc", "state=1"]);

		var ex = Assert.Throws<ApiException>(() => OAuth2Utils.CheckErrorsInAuthResponse(
			["state=1", "error=invalid_grant", "error_description=Token+expired"]));
		Assert.Equal("invalid_grant", ex.Errors.Single().Caption);
		Assert.Equal("Token+expired", ex.Errors.Single().Message);

		// Without a description the message is empty.
		var bare = Assert.Throws<ApiException>(() => OAuth2Utils.CheckErrorsInAuthResponse(["error=access_denied"]));
		Assert.Equal("", bare.Errors.Single().Message);
	}
}
