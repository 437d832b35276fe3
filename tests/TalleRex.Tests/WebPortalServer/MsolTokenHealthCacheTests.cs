using System.Reflection;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Microsoft Online token health shown in the alerts: healthy without a check for five minutes
/// after start, then checked at most every five minutes, and a check that throws is tried again on the next call.
/// </summary>
public class MsolTokenHealthCacheTests
{
	// A cache started long ago whose last check can be aged.
	private class Cache : MsolTokenHealthCache
	{
		public Cache() =>
			typeof(MsolTokenHealthCache).GetField("_startedUtc", BindingFlags.NonPublic | BindingFlags.Instance)!
				.SetValue(this, DateTime.UtcNow.AddHours(-1));

		public void AgeLastCheck() => _lastCheckedUtc = DateTime.UtcNow.AddMinutes(-6);
	}

	[Fact]
	public async Task Checks_wait_for_the_start_grace_run_at_most_every_five_minutes_and_are_retried_after_a_throw()
	{
		var runs = 0;
		Func<Task<bool>> unhealthy = () => { runs++; return Task.FromResult(false); };

		// Just started: healthy, nothing checked.
		Assert.True(await new MsolTokenHealthCache().GetIsHealthyAsync(unhealthy));
		Assert.Equal(0, runs);

		// After the grace the check runs once, and its answer holds while fresh.
		var cache = new Cache();
		Assert.False(await cache.GetIsHealthyAsync(unhealthy));
		Assert.False(await cache.GetIsHealthyAsync(() => Task.FromResult(true)));
		Assert.Equal(1, runs);

		// A stale answer is checked again; a check that throws is tried again by the next call.
		cache.AgeLastCheck();
		await Assert.ThrowsAsync<TimeoutException>(() => cache.GetIsHealthyAsync(() => throw new TimeoutException()));
		Assert.True(await cache.GetIsHealthyAsync(() => Task.FromResult(true)));
	}
}
