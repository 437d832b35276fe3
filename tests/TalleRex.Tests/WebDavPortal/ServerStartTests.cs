using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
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
		_app = TalleRex.Core.WebDavPortal.Server.Program.CreateApp(["--applicationName=TalleRex.Core.WebDavPortal.Server", "--environment=Development", "--urls", "http://127.0.0.1:0",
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

	[Fact]
	public async Task StatusCheck_TakesTheCredentialsFromTheBody()
	{
		var response = await _http.PostAsync("api/Authentication/CheckStatus",
			new StringContent("""{"password":"not-the-password","expectedDrive":"Z:"}""", Encoding.UTF8, "application/json"));

		Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
	}

	[Fact]
	public async Task An_organization_user_signed_in_reads_its_profile_as_its_linked_peer()
	{
		using (var scope = _app.Services.CreateScope())
		{
			scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Auth.IAuthController>().ChangeUserFirstUsernameAndPassword(1, "admin", "Secret#123", "client");
			var db = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Data.Entity.EnterpriseServerContext>();
			var org = new TalleRex.EnterpriseServer.Code.Data.Entity.Entities.ServiceItemsEntity { ItemName = "Acme", CreatedDate = DateTime.UtcNow };
			db.ServiceItems.Add(org);
			db.SaveChanges();
			db.ExchangeOrganizations.Add(new TalleRex.EnterpriseServer.Code.Data.Entity.Entities.ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "acme" });
			db.ExchangeAccounts.Add(new TalleRex.EnterpriseServer.Code.Data.Entity.Entities.ExchangeAccountsEntity
				{ ItemID = org.ItemID, AccountName = "ann", DisplayName = "Ann Lee", UserPrincipalName = "ann@acme.test", CreatedDate = DateTime.UtcNow, PeerId = 1 });
			db.SaveChanges();
		}
		var login = await _http.PostAsync("api/Auth/Login", new StringContent("{\"login\":\"ann@acme.test\",\"password\":\"Secret#123\"}", Encoding.UTF8, "application/json"));
		Assert.Equal(HttpStatusCode.OK, login.StatusCode);

		// The organization's services see the user as the peer account that it signed in with (here the administrator).
		var profile = await _http.PostAsync("api/Users/GetProfile", new StringContent("{}", Encoding.UTF8, "application/json"));

		Assert.Equal(HttpStatusCode.OK, profile.StatusCode);
		Assert.Contains("Ann Lee", await profile.Content.ReadAsStringAsync());
	}
}
