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
}
