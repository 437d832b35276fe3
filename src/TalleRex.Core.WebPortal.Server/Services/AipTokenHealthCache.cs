namespace TalleRex.Core.WebPortal.Server.Services;

/// <summary>
/// Caches AIP token health check results as MsolTokenHealthCache does. The AIP policy page stores the result of the
/// check it runs itself, so the system alert reuses it instead of checking again.
/// </summary>
public sealed class AipTokenHealthCache : MsolTokenHealthCache
{
    /// <summary>Records a check made elsewhere as the latest result.</summary>
    public void StoreResult(bool healthy)
    {
        _lastResultHealthy = healthy;
        _lastCheckedUtc = DateTime.UtcNow;
    }
}
