using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.Core.WebDavPortal.Server.Helpers
{
    // Resolves the portal's public base URL from the "WebdavPortalSettings" system setting
    // (WebdavPortalUrl / WebdavWOPIHostUrl) so external integrations never get a
    // Kestrel-local callback. Falls back to the request URL when nothing is configured,
    // and caches the setting values briefly so frequent callers don't hit the API each time.
    internal sealed class PortalAddressService
    {
        private readonly IProxyProvider _proxies;
        private readonly IMemoryCache _cache;

        public PortalAddressService(IProxyProvider proxies, IMemoryCache cache)
        {
            _proxies = proxies;
            _cache = cache;
        }

        internal async Task<string> GetPublicBaseUrlAsync(HttpRequest request)
        {
            var (webUrl, _) = await GetConfiguredAsync();
            return Fallback(webUrl, request);
        }

        internal async Task<string> GetWopiHostBaseUrlAsync(HttpRequest request)
        {
            var (webUrl, wopiUrl) = await GetConfiguredAsync();
            // The WOPI address falls back to the web portal address, then to the request's own
            // scheme and host.
            return !string.IsNullOrWhiteSpace(wopiUrl) ? wopiUrl : Fallback(webUrl, request);
        }

        private static string Fallback(string? configured, HttpRequest request)
        {
            if (!string.IsNullOrWhiteSpace(configured))
                return configured;
            // The request host is used as sent, including any port.
            return $"{request.Scheme}://{request.Host}";
        }

        private async Task<(string? WebUrl, string? WopiUrl)> GetConfiguredAsync()
        {
            // Setting values are cached together under one key; a miss is cached too, as a pair of
            // nulls.
            if (_cache.TryGetValue(CacheKey, out (string? WebUrl, string? WopiUrl) cached))
                return cached;

            (string? WebUrl, string? WopiUrl) value = (null, null);
            try
            {
                var settings = await _proxies.System.GetSystemSettingsAsync("WebdavPortalSettings");
                value = (
                    settings?["WebdavPortalUrl"]?.Trim().TrimEnd('/'),
                    settings?["WebdavWOPIHostUrl"]?.Trim().TrimEnd('/'));
            }
            catch (Exception)
            {
                // Settings service unreachable: cache the miss briefly so we don't retry
                // on every request, but not so long that a recovered service stays unseen.
            }

            // Without a portal URL the entry lives 30 seconds, otherwise 5 minutes; a configured
            // WOPI URL alone still gets the short lifetime.
            _cache.Set(CacheKey, value, string.IsNullOrWhiteSpace(value.WebUrl) ? CacheUnavailable : CacheConfigured);
            return value;
        }

        private static readonly TimeSpan CacheConfigured = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan CacheUnavailable = TimeSpan.FromSeconds(30);
        private const string CacheKey = nameof(PortalAddressService) + ".WebDavUrls";
    }

    internal static class PortalAddress
    {
        internal static Task<string> PublicBaseUrlAsync(this HttpRequest request) =>
            Service(request).GetPublicBaseUrlAsync(request);

        internal static Task<string> PublicBaseUrlAsync(this ControllerBase controller) =>
            controller.Request.PublicBaseUrlAsync();

        internal static Task<string> WopiHostBaseUrlAsync(this HttpRequest request) =>
            Service(request).GetWopiHostBaseUrlAsync(request);

        /// <summary>
        /// Throws when PortalAddressService is not registered in the container.
        /// </summary>
        private static PortalAddressService Service(HttpRequest request) =>
            request.HttpContext.RequestServices.GetRequiredService<PortalAddressService>();
    }
}
