using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.IdentityModel.Tokens;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server started by its Program (Startup's services), answering its agent API.</summary>
public class ServerStartTests : IAsyncLifetime
{
	private const string Secret = "a-test-signing-secret-of-at-least-32-bytes";
	private WebApplication _app = null!;
	private HttpClient _http = null!;
	private readonly string _database = Path.Combine(Path.GetTempPath(), $"tallerex-webdav-{Guid.NewGuid():N}.db");

	public async Task InitializeAsync()
	{
		_app = TalleRex.Core.WebDavPortal.Server.Program.CreateApp(["--applicationName=TalleRex.Core.WebDavPortal.Server", "--urls", "http://127.0.0.1:0",
			"--JWT:Secret=" + Secret, "--JWT:ValidIssuer=portal", "--JWT:ValidAudience=agents",
			"--ConnectionStrings:EnterpriseServer=Data Source=" + _database, "--WebDavExplorerConfigurationSettings:OfficeOnline:CobaltFileTtl=0"]);
		await _app.StartAsync();
		string url = _app.Urls.First() + "/";
		_http = new HttpClient { BaseAddress = new Uri(url) };
	}

	public async Task DisposeAsync()
	{
		_http.Dispose();
		await _app.DisposeAsync();
		Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
		File.Delete(_database);
	}

	private static string Token(string role) => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
		issuer: "portal", audience: "agents", expires: DateTime.UtcNow.AddMinutes(5),
		claims: [new Claim(ClaimTypes.Name, "agent"), new Claim("DeviceGuid", Guid.NewGuid().ToString()), new Claim(ClaimTypes.Role, role)],
		signingCredentials: new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Secret)), SecurityAlgorithms.HmacSha256)));

	private Task<HttpResponseMessage> SyncBackups(string? token)
	{
		var request = new HttpRequestMessage(HttpMethod.Post, "api/v2/Backup/SyncBackups")
		{
			Content = new StringContent("{}", Encoding.UTF8, "application/json")
		};
		if (token != null)
		{
			request.Headers.Authorization = new("Bearer", token);
		}
		return _http.SendAsync(request);
	}

	[Fact]
	public async Task ApiKeyAction_RefusesARequestWithoutABearerToken()
	{
		Assert.Equal(HttpStatusCode.Unauthorized, (await SyncBackups(null)).StatusCode);
	}

	[Fact]
	public async Task ApiKeyAction_ForbidsAUserToken()
	{
		Assert.Equal(HttpStatusCode.Forbidden, (await SyncBackups(Token("AgentUser"))).StatusCode);
	}

	[Fact]
	public async Task ApiKeyAction_LetsAServiceTokenIn_AndAnswersItsFailureWithAReferenceId()
	{
		var response = await SyncBackups(Token("AgentService"));
		string body = await response.Content.ReadAsStringAsync();

		Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
		Assert.Matches("\"refId\":\"\\d+\"", body);
	}
}
