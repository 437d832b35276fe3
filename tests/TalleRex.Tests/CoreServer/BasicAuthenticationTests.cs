using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Helpers;
using TalleRex.Core.Server.Models;

namespace TalleRex.Tests.CoreServer;

/// <summary>068 BasicAuthenticationHandler: which Authorization headers it accepts.</summary>
public class BasicAuthenticationTests
{
	private const string Password = "s3cret";

	private static async Task<AuthenticateResult> Authenticate(string? authorization, string configuredPassword = Password)
	{
		var services = new ServiceCollection();
		services.AddLogging();
		services.AddSingleton(new SecuritySettings { Password = configuredPassword });
		services.AddAuthentication().AddScheme<AuthenticationSchemeOptions, BasicAuthenticationHandler>("Basic", null);
		var context = new DefaultHttpContext { RequestServices = services.BuildServiceProvider() };
		if (authorization != null)
			context.Request.Headers.Authorization = authorization;
		return await context.AuthenticateAsync("Basic");
	}

	private static string Basic(string user, string password) =>
		"Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));

	[Fact]
	public async Task ThePassword_SignsInTheNamedUser()
	{
		AuthenticateResult result = await Authenticate(Basic("server", Password));

		Assert.True(result.Succeeded);
		Assert.Equal("server", result.Principal!.Identity!.Name);
	}

	[Fact]
	public async Task AConfiguredSha1Hash_AcceptsThePasswordThatHashesToIt()
	{
		string hash = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(Password)));

		Assert.True((await Authenticate(Basic("server", Password), hash)).Succeeded);
	}

	[Fact]
	public async Task APasswordWithAColon_SignsIn()
	{
		Assert.True((await Authenticate(Basic("server", "s3:cret"), "s3:cret")).Succeeded);
	}

	[Fact]
	public async Task AWrongPassword_Fails()
	{
		AuthenticateResult result = await Authenticate(Basic("server", "guess"));

		Assert.Equal("Invalid Password", result.Failure!.Message);
	}

	[Fact]
	public async Task AHeaderThatIsNotBasicCredentials_Fails()
	{
		AuthenticateResult result = await Authenticate("Basic not-base64!");

		Assert.Equal("Invalid Authorization Header", result.Failure!.Message);
	}

	[Fact]
	public async Task NoHeader_GivesNoResult()
	{
		AuthenticateResult result = await Authenticate(null);

		Assert.True(result.None);
	}
}
