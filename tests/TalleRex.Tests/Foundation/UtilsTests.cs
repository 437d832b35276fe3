using TalleRex.Base.Common;

namespace TalleRex.Tests.Foundation;

/// <summary>040 Utils: how many times a failing action runs, and which failures are retried.</summary>
public class UtilsTests
{
	[Fact]
	public void RepeatingRunAttempts_RunsUpToMaxAttemptsThenRethrowsTheLastFailure()
	{
		int runs = 0;
		var ex = Assert.Throws<InvalidOperationException>(() =>
			Utils.RepeatingRunAttempts(3, 0, () => { runs++; throw new InvalidOperationException("fail " + runs); }));

		Assert.Equal(3, runs);
		Assert.Equal("fail 3", ex.Message);

		// Succeeds on the second run and returns that run's value.
		runs = 0;
		Assert.Equal(2, Utils.RepeatingRunAttempts(3, 0, () => ++runs < 2 ? throw new TimeoutException() : runs));
	}

	[Fact]
	public void RepeatingRunAttempts_RetriesOnlyFailuresWhoseMessageMatches_AndNeverCancellation()
	{
		int runs = 0;
		Assert.Throws<InvalidOperationException>(() =>
			Utils.RepeatingRunAttempts(5, 0, "busy", () => { runs++; throw new InvalidOperationException("Not found"); }));
		Assert.Equal(1, runs);

		runs = 0;
		Assert.Throws<InvalidOperationException>(() =>
			Utils.RepeatingRunAttempts(5, 0, "busy", () => { runs++; throw new InvalidOperationException("Server BUSY"); }));
		Assert.Equal(5, runs);

		runs = 0;
		Assert.Throws<OperationCanceledException>(() =>
			Utils.RepeatingRunAttempts(5, 0, () => { runs++; throw new OperationCanceledException(); }));
		Assert.Equal(1, runs);
	}

	[Fact]
	public void RepeatingRunAttempts_WithACondition_ReturnsFalseWhenItNeverHolds()
	{
		int runs = 0;
		Assert.False(Utils.RepeatingRunAttempts(4, 0, () => { runs++; return false; }));
		Assert.Equal(4, runs);
	}

	[Fact]
	public async Task RepeatingRunAttemptsAsync_RetriesTimeoutsUnlessTold()
	{
		int runs = 0;
		Task<int> TimingOut() { runs++; throw new TaskCanceledException("timeout", new TimeoutException()); }

		await Assert.ThrowsAsync<TaskCanceledException>(() => Utils.RepeatingRunAttemptsAsync(3, 0, TimingOut));
		Assert.Equal(3, runs);

		runs = 0;
		await Assert.ThrowsAsync<TaskCanceledException>(() => Utils.RepeatingRunAttemptsAsync(3, 0, TimingOut, retryOnTimeout: false));
		Assert.Equal(1, runs);
	}
}
