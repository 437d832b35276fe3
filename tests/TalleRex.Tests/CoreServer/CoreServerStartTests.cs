using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Core.Server.Client;

namespace TalleRex.Tests.CoreServer;

/// <summary>Core.Server's start as the proxies of 002 meet it: rate limiting, failures thrown, Swagger.</summary>
public class CoreServerStartTests
{
	private static WebApplicationFactory<TalleRex.Core.Server.Program> Server(params (string Key, string Value)[] settings) =>
		new WebApplicationFactory<TalleRex.Core.Server.Program>().WithWebHostBuilder(b =>
		{
			foreach (var (key, value) in settings)
				b.UseSetting(key, value);
		});

	private static T Proxy<T>(WebApplicationFactory<TalleRex.Core.Server.Program> server) where T : TalleRex.Base.BaseProxy.Base.ServiceProxy, new()
	{
		HttpClient client = server.CreateClient();
		return new T { ExternalHttpClient = client, EnviromentHelper = new ApiEnviromentHelper(client.BaseAddress!.ToString()), Username = "server", Password = "s3cret" };
	}

	[Fact]
	public async Task AFailedResponse_IsThrownToTheProxysCaller()
	{
		using var server = Server();

		// Without the server password the call is refused.
		await Assert.ThrowsAnyAsync<Exception>(() => Proxy<DNSServerProxy>(server).GetZonesAsync());
	}

	[Fact]
	public async Task AClientOverItsTokenBucket_Gets429WithRetryAfter_AndTheProxyThrowsIt()
	{
		using var server = Server(("RateLimiting:PerIp:TokenLimit", "1"), ("RateLimiting:PerIp:TokensPerPeriod", "1"),
			("RateLimiting:PerIp:QueueLimit", "0"), ("RateLimiting:RetryAfterSeconds", "7"));
		HttpClient client = server.CreateClient();

		await client.GetAsync("/");
		HttpResponseMessage refused = await client.GetAsync("/");
		await Assert.ThrowsAnyAsync<Exception>(() => Proxy<DNSServerProxy>(server).GetZonesAsync());

		Assert.Equal(HttpStatusCode.TooManyRequests, refused.StatusCode);
		Assert.Equal(TimeSpan.FromSeconds(7), refused.Headers.RetryAfter!.Delta);
	}

	[Fact]
	public async Task SwaggerDocument_DeclaresBasicAuthentication()
	{
		using var server = Server();

		string document = await server.CreateClient().GetStringAsync("/swagger/v1/swagger.json");

		Assert.Contains("\"scheme\": \"basic\"", document);
	}
}
