using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Tests.EnterpriseServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The documentation policies page through DocumentationPoliciesController, the es* client and the services on SQLite:
/// the photos' system albums (a list policy) and the AI reporting policy's check of a new blob connection string.
/// </summary>
public class DocumentationPoliciesControllerTests
{
	[Fact]
	public async Task A_system_album_added_on_the_policy_page_is_listed_and_deleted()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1);
		var controller = Controller(scope);

		await controller.AddSystemAlbum(1, new SystemAlbumPolicyUi { Name = "Family", Type = (SystemAlbumType)1 });
		var album = Assert.Single(await controller.GetSystemAlbums(1));
		Assert.Equal(("Family", (SystemAlbumType)1), (album.Name, album.Type));

		await controller.DeleteSystemAlbum(1, album.Key);
		Assert.Empty(await controller.GetSystemAlbums(1));
	}

	[Fact]
	public async Task Ai_reporting_is_not_turned_on_with_a_blob_connection_string_that_reaches_no_container()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1);
		var controller = Controller(scope);

		var error = await Assert.ThrowsAsync<InvalidOperationException>(() => controller.SaveAiReportingPolicySettings(1, new AiReportingPolicyUi
		{
			Source = SettingsSource.OverrideHost, AiReportingEnabled = true, UseExistingBlobStorageConnectionString = false,
			BlobStorageConnectionString = "not a connection string",
		}));

		Assert.Contains("could not be reached", error.Message);
		Assert.False((await controller.GetAiReportingPolicySettings(1)).AiReportingEnabled);
	}

	private static DocumentationPoliciesController Controller(IServiceScope scope)
	{
		var admin = new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator };
		var accessor = new HttpContextAccessor { HttpContext = Request(Claims(admin, PeerPermContext.Admin)) };
		var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
		var authorized = new AuthorizedUserProvider(accessor, proxies);
		return new DocumentationPoliciesController(proxies, authorized, new UserSettingsService(proxies, authorized, scope.ServiceProvider), new BlobConnectionTester());
	}
}
