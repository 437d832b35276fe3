using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Voice;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Importing PBX tenants is offered only to an administrator whose peer role may read the voice
/// system administration.
/// </summary>
public class VoicePbxControllerTests
{
	[Fact]
	public async Task Import_is_offered_to_administrators_with_the_voice_permission_only()
	{
		// Peer role 5 may read the voice system administration; role 6 may not. Both are read from the cache.
		var cache = new MemoryCache(new MemoryCacheOptions());
		cache.Set("CachedPeerModules_5", new[] { new PeerRoleModule { PeerRoleId = 5, Page = "VoicePbx", Control = "system_admin_read", AccessType = 1 } });
		cache.Set("CachedPeerModules_6", Array.Empty<PeerRoleModule>());

		async Task<bool> CanImport(UserRole role, int peerRoleId)
		{
			var user = new UserInfo { UserId = 7, Username = "alice", IsPeer = true, PeerRoleId = peerRoleId, Role = role };
			var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user);
			var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Admin)) }, fakes.Provider);
			var peerRoles = new PeerRoleService(fakes.Provider, cache, null!, null!, authorized);
			return await new VoicePbxController(fakes.Provider, authorized, peerRoles).CanImport();
		}

		Assert.True(await CanImport(UserRole.Administrator, 5));
		Assert.False(await CanImport(UserRole.Administrator, 6));
		Assert.False(await CanImport(UserRole.Reseller, 5));
	}
}
