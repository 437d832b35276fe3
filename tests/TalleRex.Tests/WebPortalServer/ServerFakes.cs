using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using NodaTime;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The fakes the portal server tests share: Enterprise Server interfaces answering by method name,
/// an in-memory session, and the signed-in user's provider and peer role service.
/// </summary>
internal static class ServerFakes
{
	// Answers each call of the interface it stands for through one function of the member name.
	public class Fake : DispatchProxy
	{
		public Func<string, object?[]?, object?> Answer = null!;

		protected override object? Invoke(MethodInfo? method, object?[]? args) => Answer(method!.Name, args);
	}

	public static T Make<T>(Func<string, object?[]?, object?> answer) where T : class
	{
		var fake = DispatchProxy.Create<T, Fake>();
		((Fake)(object)fake).Answer = answer;
		return fake;
	}

	// Answers each call on T by method name and keeps the arguments of the calls.
	public class Answers<T> : DispatchProxy where T : class
	{
		public Dictionary<string, object?> Values = new();
		public List<(string Name, object?[] Args)> Calls = new();

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			Calls.Add((targetMethod!.Name, args ?? []));
			return Values.GetValueOrDefault(targetMethod.Name);
		}
	}

	// A fake T answering from its Values, and those answers.
	public static (T, Answers<T>) Answering<T>() where T : class
	{
		var fake = DispatchProxy.Create<T, Answers<T>>();
		return (fake, (Answers<T>)(object)fake);
	}

	// Gives each text its key.
	public class Keys<T> : IStringLocalizer<T>
	{
		public LocalizedString this[string name] => new(name, name);
		public LocalizedString this[string name, params object[] arguments] => new(name, name);
		public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => [];
	}

	// A clock stopped at one instant.
	public class At(Instant now) : IClock
	{
		public Instant GetCurrentInstant() => now;
	}

	// An in-memory session for the request, as the session middleware would give.
	public class TestSession : ISession
	{
		private readonly Dictionary<string, byte[]> _values = new();
		public bool IsAvailable => true;
		public string Id => "test";
		public IEnumerable<string> Keys => _values.Keys;
		public void Clear() => _values.Clear();
		public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
		public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
		public void Remove(string key) => _values.Remove(key);
		public void Set(string key, byte[] value) => _values[key] = value;
		public bool TryGetValue(string key, out byte[] value) => _values.TryGetValue(key, out value!);
	}

	// A request with a session, signed in with the given claims (none: nobody signed in).
	public static DefaultHttpContext Request(params Claim[] claims)
	{
		var context = new DefaultHttpContext();
		context.Features.Set<ISessionFeature>(new DefaultSessionFeature { Session = new TestSession() });
		if (claims.Length > 0)
			context.User = new ClaimsPrincipal(new ClaimsIdentity(claims, "Cookies"));
		return context;
	}

	// The claims the sign-in gives the user, of the given account type.
	public static Claim[] Claims(UserInfo user, PeerPermContext accountType) =>
		[new Claim(ClaimTypes.Name, user.Username), new Claim("peerroleid", user.PeerRoleId.ToString()),
			new Claim("userid", user.UserId.ToString()), new Claim("accounttype", ((int)accountType).ToString())];

	// An Enterprise Server giving only the named clients, as ("Users", esUsers); any other is not expected.
	public static IProxyProvider Proxies(params (string Name, object Client)[] clients) =>
		Make<IProxyProvider>((name, _) => clients.FirstOrDefault(c => "get_" + c.Name == name).Client ?? throw new NotSupportedException(name));

	// An Enterprise Server with the users service only, answering through the given function.
	public static IProxyProvider UsersServer(Func<string, object?[]?, object?> users) =>
		Proxies(("Users", new esUsers(Make<IUserController>(users), null!, null!, null!, null!, new SecurityContext())));

	// The provider of the user signed in with the claims, and the peer role service over the proxies.
	public static (AuthorizedUserProvider, PeerRoleService) SignedIn(IProxyProvider proxies, params Claim[] claims)
	{
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(claims) }, proxies);
		return (authorized, new PeerRoleService(proxies, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized));
	}
}
