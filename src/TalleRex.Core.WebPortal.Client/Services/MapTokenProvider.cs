using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Controllers.Settings;

namespace TalleRex.Core.WebPortal.Client.Services;

/// <summary>
/// Browser implementation of <see cref="IMapTokenProvider"/>. Fetches a short-lived
/// Azure Maps access token from the portal server (which holds the Azure AD
/// credentials) and caches it, so several map components on a page share one token
/// and it is only re-fetched in the last few minutes of its lifetime. Register
/// scoped (one circuit = one scope) so the cache is per browser session.
/// </summary>
public sealed class MapTokenProvider : IMapTokenProvider
{
    // Renew ahead of expiry: a map loads tiles over a much longer period than the
    // token lives, so renewing only when MapView asks guarantees it is already dead.
    internal static readonly TimeSpan RefreshMargin = TimeSpan.FromMinutes(7);

    // A failed fetch is not retried until this long has passed. Anything longer
    // would leave a fixed map blank for that long; this stops a tight re-render
    // loop or a blocked endpoint from spamming the portal server regardless.
    internal static readonly TimeSpan FailureCache = TimeSpan.FromSeconds(20);

    private readonly ISystemSettingsController _systemSettings;
    /// <summary>
    /// Serialises all callers, so map components that ask at the same time wait for a single fetch
    /// instead of each calling the server.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);
    private MapToken? _token;
    private DateTime _failedUntilUtc = DateTime.MinValue;

    public MapTokenProvider(ISystemSettingsController systemSettings)
    {
        _systemSettings = systemSettings;
    }

    public async Task<MapToken> GetTokenAsync()
    {
        // The lock is taken before the cache check, so a caller waiting behind a fetch sees the
        // freshly stored token.
        await _lock.WaitAsync();

        try
        {
            var now = DateTime.UtcNow;

            // An available token is reused while more than RefreshMargin remains. With a lifetime
            // of 60 minutes, it is renewed after about 53. A failed token is reused only until
            // _failedUntilUtc, so callers get the same error without a new request.
            var reusable = _token is not null && (_token.IsAvailable
                ? _token.ExpiresOn - now > RefreshMargin
                : _failedUntilUtc > now);

            if (!reusable)
            {
                try
                {
                    var fetched = await _systemSettings.GetAzureMapsToken();

                    // A missing token or any error text counts as a failure. The server's error is
                    // preferred, and the fixed message is used only when the server gave none.
                    _token = string.IsNullOrEmpty(fetched?.Token) || !string.IsNullOrEmpty(fetched.Error)
                        ? new MapToken(string.Empty, DateTime.MinValue,
                            string.IsNullOrEmpty(fetched?.Error) ? "The portal server returned no map token. Check that Azure Maps browser access is set up in Settings > Policies > System > IP Geolocation Policy." : fetched.Error)
                        : new MapToken(fetched.Token, fetched.ExpiresOn);
                }
                catch (Exception ex)
                {
                    // Keep the failure detail on the client side as well.
                    Console.Error.WriteLine($"Map token request failed: {ex}");

                    _token = new MapToken(string.Empty, DateTime.MinValue,
                        $"The portal server could not be reached to get the map token ({ex.GetType().Name}: {ex.Message}). Reload the page; if it keeps failing, check the portal server logs.");
                }

                // Only failures start the retry delay; a success clears it.
                _failedUntilUtc = _token.IsAvailable ? DateTime.MinValue : DateTime.UtcNow + FailureCache;
            }

            // Never null here, because either a reused token exists or one of the branches above
            // has just assigned it.
            return _token!;
        }
        finally
        {
            _lock.Release();
        }
    }
}
