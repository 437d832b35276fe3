using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Security;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The device sign-in sessions that the server keeps in its distributed cache.</summary>
public class DeviceAuthSessionStoreTests
{
	private readonly DeviceAuthSessionStore _store = new(new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));

	[Fact]
	public void ASessionGoesFromPendingToSuccessWithTheUserAndToken()
	{
		var device = Guid.NewGuid();
		string sessionId = _store.CreateSession(device, "ann@example.test");
		Assert.Equal("pending", _store.GetSession(sessionId)!.Status);

		Assert.True(_store.CompleteSession(sessionId, "ann", new JwtCynedexToken { Token = "jwt" }));

		var session = _store.GetSession(sessionId)!;
		Assert.Equal(("success", "ann", "jwt", device, "ann@example.test"),
			(session.Status, session.Username, session.Token!.Token, session.DeviceGuid, session.LoginHint));
	}

	[Fact]
	public void AnUnknownSessionIsNeitherCompletedNorCreatedByFailing()
	{
		Assert.False(_store.CompleteSession("missing", "ann", new JwtCynedexToken()));
		_store.FailSession("missing", "denied");

		Assert.Null(_store.GetSession("missing"));
	}

	[Fact]
	public void AFailedSessionKeepsTheError()
	{
		string sessionId = _store.CreateSession(Guid.NewGuid(), null);

		_store.FailSession(sessionId, "denied");

		Assert.Equal(("failed", "denied"), (_store.GetSession(sessionId)!.Status, _store.GetSession(sessionId)!.Error));
	}
}
