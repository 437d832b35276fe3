/*
 * Wraps a caller-supplied health check so that it runs at most once per refresh interval across
 * concurrent callers. It reports healthy throughout the first five minutes after the instance is
 * created.
 */
namespace TalleRex.Core.WebPortal.Server.Services;

/// <summary>
/// Caches MSOL token health check results, with a grace period at startup, and re-checking only every RefreshInterval.
/// </summary>
public class MsolTokenHealthCache
{
    private static readonly TimeSpan StartupGrace = TimeSpan.FromMinutes(5);
    private static readonly TimeSpan RefreshInterval = TimeSpan.FromMinutes(5);

    private readonly DateTime _startedUtc = DateTime.UtcNow;
    private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

    protected bool _lastResultHealthy = true;
    protected DateTime? _lastCheckedUtc;

    public async Task<bool> GetIsHealthyAsync(Func<Task<bool>> check)
    {
        if (DateTime.UtcNow - _startedUtc < StartupGrace)
        {
            return true;
        }

        if (IsFresh())
        {
            return _lastResultHealthy;
        }

        await _gate.WaitAsync();
        try
        {
            // Rechecked under the semaphore so that callers queued behind a running check reuse
            // its result. Example: created at t=0, a call at t=7 min runs the check, a call at t=9
            // min reuses it, and a call at t=13 min runs it again.
            if (IsFresh())
            {
                return _lastResultHealthy;
            }

            // If the check throws, neither field changes, the exception reaches the caller and the
            // next call retries.
            _lastResultHealthy = await check();
            _lastCheckedUtc = DateTime.UtcNow;
            return _lastResultHealthy;
        }
        finally
        {
            _gate.Release();
        }
    }

    private bool IsFresh() =>
        _lastCheckedUtc.HasValue && DateTime.UtcNow - _lastCheckedUtc.Value < RefreshInterval;
}
