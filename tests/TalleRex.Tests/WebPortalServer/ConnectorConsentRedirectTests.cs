using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Services.Connectors;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The admin-consent callback: the consent outcome and the state decide where the browser lands.
/// </summary>
public class ConnectorConsentRedirectTests
{
	private static async Task<string> Redirect(string query)
	{
		var context = new DefaultHttpContext();
		context.Request.QueryString = new QueryString(query);
		await ConnectorConsentRedirect.HandleAsync(context);
		return context.Response.Headers.Location.ToString();
	}

	[Fact]
	public async Task Consent_lands_on_the_org_integrations_page_with_its_outcome_and_a_cleaned_error_code()
	{
		// A code alone is granted; the code and state never reach the URL.
		Assert.Equal("/organizations/organization/integrations?orgItemId=42&consent=granted&consentConnector=msgraph",
			await Redirect("?code=secret&state=ms.graph.42"));

		// An error wins over a code and is copied with only letters, digits, '_' and '-'.
		Assert.Equal("/organizations/organization/integrations?orgItemId=42&consent=denied&consentError=access_deniedscript-x",
			await Redirect("?error=access_denied%3Cscript%3E-x&code=c&state=42"));

		// Neither an error nor a code: failed.
		Assert.Equal("/organizations/organization/integrations?orgItemId=7&consent=failed",
			await Redirect("?state=.7"));

		// The copied error code stops at 64 characters.
		var longError = new string('e', 70);
		Assert.EndsWith("&consentError=" + new string('e', 64), await Redirect("?error=" + longError + "&state=7"));

		// A state without a valid org id sends the browser home.
		Assert.Equal("/", await Redirect("?code=c&state=ms.0"));
		Assert.Equal("/", await Redirect("?code=c"));
	}
}
