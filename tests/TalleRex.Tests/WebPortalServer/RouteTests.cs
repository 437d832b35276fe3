using Microsoft.AspNetCore.Mvc.Testing;

namespace TalleRex.Tests.WebPortalServer;

public class RouteTests
{
	[Fact]
	public async Task Brought_in_controllers_are_served_on_their_routes()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		HttpClient client = factory.CreateClient();

		HttpResponseMessage response = await client.GetAsync("/api/Shared/PdfViewer/Get");

		response.EnsureSuccessStatusCode();
		Assert.Equal("text/html", response.Content.Headers.ContentType?.MediaType);
	}

	[Fact]
	public async Task Controllers_that_need_a_user_answer_401_without_sign_in()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		HttpClient client = factory.CreateClient();

		// Without the controller the fallback would answer 200 with the client's index.html.
		HttpResponseMessage response = await client.PostAsync("/api/Shared/CynedexDataTableExt/GetItemsPerPageUserSetting", null);

		Assert.Equal(System.Net.HttpStatusCode.Unauthorized, response.StatusCode);
	}

	[Fact]
	public async Task Automation_document_lists_the_automation_actions_only()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		HttpClient client = factory.CreateClient();

		string document = await client.GetStringAsync("/swagger/automation/swagger.json");

		Assert.Contains("/api/automation/lookup/organizations", document);
		Assert.DoesNotContain("/api/Shared/PdfViewer/Get", document);
	}
}
