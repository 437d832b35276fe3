/*
 * Serves the WebDAV system settings from the shared memory cache, and fetches them from the
 * Organizations proxy only when the "WebDavSystemSettings" entry is absent.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.System;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class CachedDataManager : IScopedService
    {
        private readonly IProxyProvider _proxyProvider;
        private readonly IDistributedMemoryCache _memoryCache;
        public CachedDataManager(IProxyProvider proxyProvider, IDistributedMemoryCache memoryCache)
        {
            _proxyProvider = proxyProvider;
            _memoryCache = memoryCache;
        }

        public Task<SystemSettings> GetWebDavSystemSettings()
            => _memoryCache.GetOrCreateAsync(
                "WebDavSystemSettings",
                async entry =>
                {
                    // The expiry is absolute, so settings changed on the server show up here
                    // within at most 10 minutes, however often they are read.
                    entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(10);
                    return await _proxyProvider.Organizations.GetWebDavSystemSettingsAsync();
                });

    }
}
