/*
 * Keeps one password per user in the memory cache, under the user name with a fixed prefix.
 * SetPassword stores it under a name the caller passes in. GetPassword looks it up by the name of
 * the authenticated user on the current HTTP request, so both must use the same name string.
 */
using TalleRex.Core.WebPortal.Server.Common;
using Microsoft.AspNetCore.Http;
using System;
using System.Security.Principal;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebPortal.Server.Common
{
    /// <summary>
    /// ICurrentUserTokenVault implementation to store user tokens in Memory Cache.
    /// </summary>
    public class CurrentUserTokenVault : ICurrentUserTokenVault
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IMemoryCache _cache;

        public CurrentUserTokenVault(IHttpContextAccessor httpContextAccessor, IMemoryCache cache)
        {
            _httpContextAccessor = httpContextAccessor;
            _cache = cache;
        }

        private string GetCacheKey(string identity)
        {
            return "CurrentUserTokenVault_" + identity;
        }

        public string GetPassword()
        {
            var user = _httpContextAccessor.HttpContext?.User;
            var identity = user?.Identity;
            
            // Anonymous or nameless users get null, so no lookup is made under the bare prefix
            // key.
            if (identity == null || !identity.IsAuthenticated || string.IsNullOrEmpty(identity.Name))
            {
                return null;
            }

            var cacheKey = GetCacheKey(identity.Name);
            if (_cache.TryGetValue(cacheKey, out string password))
            {
                return password;
            }
            
            return null;
        }

        public void SetPassword(string identity, string password)
        {
            var cacheKey = GetCacheKey(identity);
            // With sliding expiration, each read within 20 minutes pushes expiry back, so an entry
            // is evicted 20 minutes after it was last used.
            _cache.Set(cacheKey, password, new MemoryCacheEntryOptions
            {
                SlidingExpiration = TimeSpan.FromMinutes(20)
            });
        }
    }
}
