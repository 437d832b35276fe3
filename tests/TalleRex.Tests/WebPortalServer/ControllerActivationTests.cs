using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Tests.WebPortalServer;

public class ControllerActivationTests
{
	[Fact]
	public void Every_built_controller_is_constructed_from_the_servers_services()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		using IServiceScope scope = factory.Services.CreateScope();
		var controllers = typeof(TalleRex.Core.WebPortal.Server.Program).Assembly.GetTypes()
			.Where(t => typeof(ControllerBase).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);

		var failures = new List<string>();
		foreach (Type controller in controllers)
		{
			try { ActivatorUtilities.CreateInstance(scope.ServiceProvider, controller); }
			catch (InvalidOperationException ex) { failures.Add(controller.Name + ": " + ex.Message); }
		}

		Assert.Empty(failures);
	}

	[Fact]
	public async Task A_brought_in_controller_answers_401_on_its_route_without_sign_in()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		HttpClient client = factory.CreateClient();

		// Without ChocoSourceController the fallback would answer 200 with the client's index.html.
		HttpResponseMessage response = await client.PostAsync("/api/Settings/ChocoSource/GetChocoSourceById?id=1", null);

		Assert.Equal(System.Net.HttpStatusCode.Unauthorized, response.StatusCode);
	}
}
