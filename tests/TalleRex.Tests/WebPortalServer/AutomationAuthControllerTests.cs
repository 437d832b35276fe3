using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebPortal.Server.Controllers.AutomationIntegration;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The start of the automation OAuth sign-in: only the code flow is taken, only to a redirect address
/// the client registered, and the sign-in page gets the request's values encoded so none of them can
/// add a parameter of its own.
/// </summary>
public class AutomationAuthControllerTests
{
	[Fact]
	public async Task Only_the_code_flow_to_a_registered_address_reaches_the_sign_in_page_with_encoded_values()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["ValidateRedirectUri"] = args => (string)args[1] == "https://app.example/cb";
		var controller = new AutomationAuthController(fakes.Provider, null!, NullLogger<AutomationAuthController>.Instance);

		// Another flow is refused before the address is even checked.
		Assert.IsType<BadRequestObjectResult>(await controller.Authorize("Code", "c1", "https://app.example/cb", "s", "users"));
		Assert.Empty(fakes.Calls);
		Assert.IsType<BadRequestObjectResult>(await controller.Authorize("code", "c1", "https://evil.example/cb", "s", "users"));

		var redirect = Assert.IsType<RedirectResult>(await controller.Authorize("code", "c1", "https://app.example/cb", "a&scope=admin", "users read"));
		Assert.Equal("/automation-auth/login?client_id=c1&redirect_uri=https%3A%2F%2Fapp.example%2Fcb&state=a%26scope%3Dadmin&scope=users+read", redirect.Url);
	}
}
