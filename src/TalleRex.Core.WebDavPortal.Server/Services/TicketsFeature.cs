using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebDavPortal.Server.Common;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    /// <summary>
    /// Feature flag for the “tickets in general” webdav feature.
    ///
    /// Reads the system parameter <c>WebdavCwTicketsEnabled</c> from
    /// <c>WebdavPortalSettings</c>. An absent value counts as false and
    /// disables the feature.
    ///
    /// Process-cached with a TTL: writes made elsewhere
    /// take up to <see cref="CacheFor"/> to be observed.
    /// </summary>
    public sealed class TicketsFeature : ITicketsFeature
    {
        private readonly IProxyProvider _proxies;
        private readonly IMemoryCache _cache;
        private const string CacheKey = "ConnectWiseTickets:FeatureEnabled";

        /// <summary>How long a read value of the parameter is cached before it is read again.</summary>
        public static readonly TimeSpan CacheFor = TimeSpan.FromSeconds(30);

        public TicketsFeature(IProxyProvider proxies, IMemoryCache cache)
        {
            _proxies = proxies;
            _cache = cache;
        }

        public async Task<bool> IsEnabledAsync()
        {
            // A cached false is returned here too, so switching the parameter on takes up to
            // CacheFor to show.
            if (_cache.TryGetValue(CacheKey, out bool enabled))
            {
                return enabled;
            }

            var settings = await _proxies.System.GetSystemSettingsAsync("WebdavPortalSettings");

            // A missing settings object or missing key gives null, which IsOn treats as off.
            enabled = IsOn(settings?["WebdavCwTicketsEnabled"]);
            // Cache misses that overlap can each read the settings; the last Set wins, which is
            // harmless as all read the same source.
            _cache.Set(CacheKey, enabled, CacheFor);
            return enabled;
        }

        /// <summary>
        /// Parses the stored value defensively; only a value that parses as true counts as on.
        /// </summary>
        public static bool IsOn(string value)
        {
            // TryParse ignores case and surrounding whitespace, so "True" and " true " count as
            // on; "1" or "yes" count as off.
            return bool.TryParse(value, out var on) && on;
        }
    }
}
