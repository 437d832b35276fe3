using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using TalleRex.Base.Access;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

public class AuthorizedUserTests
{
	private static (AuthorizedUserProvider, DefaultHttpContext) Provider(params Claim[] claims)
	{
		var context = Request(claims);
		// No proxy: every answer below must come from the claims, the user itself or the session.
		return (new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = context }, null), context);
	}

	[Fact]
	public async Task Account_type_comes_from_the_claim_for_the_signed_in_user_and_from_the_role_otherwise()
	{
		var (provider, _) = Provider(new Claim("userid", "7"), new Claim("accounttype", "2"));

		Assert.Equal(PeerPermContext.Reseller, await provider.GetAccountType(new UserInfo { UserId = 7, Role = UserRole.User }));
		Assert.Equal(PeerPermContext.Customer, await provider.GetAccountType(new UserInfo { UserId = 8, Role = UserRole.User }));
		Assert.Equal(PeerPermContext.Admin, await provider.GetAccountType(new UserInfo { UserId = 8, Role = UserRole.Administrator }));
	}

	[Fact]
	public async Task An_account_type_claim_that_names_no_context_is_not_trusted()
	{
		var (provider, _) = Provider(new Claim("userid", "7"), new Claim("accounttype", "3"));

		Assert.Equal(PeerPermContext.Reseller, await provider.GetAccountType(new UserInfo { UserId = 7, Role = UserRole.Reseller }));
	}

	[Fact]
	public async Task The_session_copy_of_the_user_is_used_while_it_matches_the_identity_and_peer_role()
	{
		var (provider, context) = Provider(new Claim(ClaimTypes.Name, "alice"), new Claim("peerroleid", "3"));
		context.Session.SetString("AuthorizedUserProvider_User",
			JsonConvert.SerializeObject(new UserInfo { UserId = 5, Username = "alice", PeerRoleId = 3 }));

		Assert.Equal(5, (await provider.GetUser()).UserId);
		Assert.Same(await provider.GetUser(), await provider.GetEffectiveUser());
	}

	[Fact]
	public async Task Without_a_signed_in_user_there_is_no_user()
	{
		var (provider, _) = Provider();

		Assert.Null(await provider.GetUserOrNull());
		await Assert.ThrowsAsync<UnauthorizedAccessException>(provider.GetUser);
	}

	[Fact]
	public void Peers_are_never_admins_or_resellers_by_role()
	{
		Assert.True(new UserInfo { Role = UserRole.Reseller }.IsAdminOrReseller());
		Assert.False(new UserInfo { Role = UserRole.Administrator, IsPeer = true }.IsAdmin());
		Assert.Equal(9, new UserInfo { UserId = 4, OwnerId = 9, IsPeer = true }.EffectiveUserId());
	}

	[Fact]
	public async Task Cache_runs_the_factory_once_until_the_entry_is_removed()
	{
		var cache = new CacheService(new MemoryCache(new MemoryCacheOptions()));
		var runs = 0;
		Func<Task<int>> factory = () => Task.FromResult(++runs);

		await cache.GetOrCreateSlidingAsync("k", TimeSpan.FromMinutes(1), factory);
		Assert.Equal(1, await cache.GetOrCreateSlidingAsync("k", TimeSpan.FromMinutes(1), factory));
		await cache.RemoveAsync("k");
		Assert.Equal(2, await cache.GetOrCreateSlidingAsync("k", TimeSpan.FromMinutes(1), factory));
		Assert.Equal(0, await cache.GetAsync<int>("missing"));
	}
}
