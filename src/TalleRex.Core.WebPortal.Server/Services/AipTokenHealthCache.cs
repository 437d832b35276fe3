namespace TalleRex.Core.WebPortal.Server.Services;

/// <summary>
/// Caches AIP token health check results like MsolTokenHealthCache: a grace period at startup and a
/// re-check only every RefreshInterval. The AIP policy page stores the result of the check it runs
/// itself, so the system alert reuses it instead of checking again.
/// </summary>
public sealed class AipTokenHealthCache
{
    private static readonly TimeSpan StartupGrace = TimeSpan.FromMinutes(5);
    private static readonly TimeSpan RefreshInterval = TimeSpan.FromMinutes(5);

    private readonly DateTime _startedUtc = DateTime.UtcNow;
    private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

    private bool _lastResultHealthy = true;
    private DateTime? _lastCheckedUtc;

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
            if (IsFresh())
            {
                return _lastResultHealthy;
            }

            _lastResultHealthy = await check();
            _lastCheckedUtc = DateTime.UtcNow;
            return _lastResultHealthy;
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>Records a check made elsewhere as the latest result.</summary>
    public void StoreResult(bool healthy)
    {
        _lastResultHealthy = healthy;
        _lastCheckedUtc = DateTime.UtcNow;
    }

    private bool IsFresh() =>
        _lastCheckedUtc.HasValue && DateTime.UtcNow - _lastCheckedUtc.Value < RefreshInterval;
}
