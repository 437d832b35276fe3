/*
 * Builds per-user cache key strings by joining a login, an underscore and a fixed suffix. The
 * properties take the login from the current request's user, while the ByLogin methods take it as
 * an argument. For the same login, both forms give the same key, so either can be used to read an
 * entry.
 */
using TalleRex.Core.WebDavPortal.Server.Services;

namespace TalleRex.Core.WebDavPortal.Server.Common
{
    public class FeedAppsConstants : ISingletonService
    {
        private const string FeedAppsCookie = "FeedAppsCookie";
        private const string FeedAppsUrl = "FeedAppsUrl";
        private readonly IHttpContextAccessor _httpContextAccessor;

        public FeedAppsConstants(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// This is null when there is no HTTP context or no authenticated name, and the keys then
        /// start with a bare underscore.
        /// </summary>
        private string CurrentUserLogin
            => _httpContextAccessor.HttpContext?.User?.Identity?.Name;

        public string AppsCookieCache => CurrentUserLogin + "_" + FeedAppsCookie;

        public string AppsUrlCache => CurrentUserLogin + "_" + FeedAppsUrl;

        public string AppsCookieCacheByLogin(string login)
        {
            return login + "_" + FeedAppsCookie;
        }

        public string AppsUrlCacheByLogin(string login)
        {
            return login + "_" + FeedAppsUrl;
        }
    }
}
