using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Security;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The "InstanceMaintenanceBasic" scheme, registered as AuthConfigurations does, on requests made here.</summary>
public class InstanceMaintenanceAuthenticationTests : IAsyncLifetime
{
	private readonly WebDavPortalInstanceRegistration _registration = new();
	private WebApplication _app = null!;
	private HttpClient _client = null!;

	public async Task InitializeAsync()
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.WebHost.UseTestServer();
		builder.Services.AddSingleton(_registration);
		builder.Services.AddAuthentication("Cookies").AddCookie()
			.AddScheme<AuthenticationSchemeOptions, InstanceMaintenanceAuthenticationHandler>("InstanceMaintenanceBasic", null);
		builder.Services.AddAuthorization();
		_app = builder.Build();
		_app.UseAuthentication();
		_app.UseAuthorization();
		_app.MapGet("/instance-maintenance/status", (HttpContext context) => context.User.Identity!.Name)
			.RequireAuthorization(policy => policy.AddAuthenticationSchemes("InstanceMaintenanceBasic").RequireAuthenticatedUser());
		await _app.StartAsync();
		_client = _app.GetTestClient();
	}

	public async Task DisposeAsync() => await _app.DisposeAsync();

	private Task<HttpResponseMessage> GetStatusAsync(string? credentials)
	{
		var request = new HttpRequestMessage(HttpMethod.Get, "/instance-maintenance/status");
		if (credentials is not null)
			request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
		return _client.SendAsync(request);
	}

	[Fact]
	public async Task TheRegisteredAccessTokenLetsTheCallerIn()
	{
		HttpResponseMessage response = await GetStatusAsync("enterprise-server:" + _registration.AccessToken);

		Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		Assert.Equal("enterprise-server", await response.Content.ReadAsStringAsync());
	}

	[Theory]
	[InlineData("enterprise-server:not-the-token")]
	[InlineData("no-separator")]
	[InlineData(null)]
	public async Task AnyOtherCredentialIsRefused(string? credentials)
	{
		HttpResponseMessage response = await GetStatusAsync(credentials);

		Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
	}
}
