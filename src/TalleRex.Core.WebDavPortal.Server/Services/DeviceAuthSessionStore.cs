/*
 * Keeps device sign-in sessions as JSON in the distributed cache, under "DeviceAuth:" plus the
 * session id. CreateSession stores a new session as "pending". CompleteSession and FailSession
 * later read it back, set "success" with the username and token or "failed" with the error, and
 * write it again. Every write goes through SetSession, so each update restarts the 15-minute
 * lifetime. A missing or expired session makes GetSession return null.
 */
#pragma warning disable keepthisline
using System;
using System.Text;
using System.Text.Json;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Security;
using Microsoft.Extensions.Caching.Distributed;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class DeviceAuthSessionStore
    {
        private static readonly TimeSpan SessionTtl = TimeSpan.FromMinutes(15);
        private const string CacheKeyPrefix = "DeviceAuth:";
        private readonly IDistributedCache _cache;

        public DeviceAuthSessionStore(IDistributedCache cache)
        {
            _cache = cache;
        }

        public string CreateSession(Guid deviceGuid, string? loginHint)
        {
            // Format "N" gives 32 hex digits without hyphens, which follow "DeviceAuth:" in the
            // cache key.
            string sessionId = Guid.NewGuid().ToString("N");
            var session = new DeviceAuthSession
            {
                DeviceGuid = deviceGuid,
                LoginHint = loginHint,
                Status = "pending"
            };

            SetSession(sessionId, session);
            return sessionId;
        }

        public DeviceAuthSession? GetSession(string sessionId)
        {
            string? json = _cache.GetString(CacheKeyPrefix + sessionId);
            if (json == null)
                return null;
            return JsonSerializer.Deserialize<DeviceAuthSession>(json);
        }

        /// <summary>
        /// Returns false when the session has expired or never existed, so the caller can tell that
        /// the token was not stored.
        /// </summary>
        public bool CompleteSession(string sessionId, string username, JwtCynedexToken token)
        {
            var session = GetSession(sessionId);
            if (session == null)
                return false;
            session.Status = "success";
            session.Username = username;
            session.Token = token;
            SetSession(sessionId, session);
            return true;
        }

        /// <summary>
        /// Unlike CompleteSession, this ignores a missing session silently and reports nothing.
        /// </summary>
        public void FailSession(string sessionId, string error)
        {
            var session = GetSession(sessionId);
            if (session != null)
            {
                session.Status = "failed";
                session.Error = error;
                SetSession(sessionId, session);
            }
        }

        private void SetSession(string sessionId, DeviceAuthSession session)
        {
            string json = JsonSerializer.Serialize(session);
            var options = new DistributedCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = SessionTtl
            };
            _cache.SetString(CacheKeyPrefix + sessionId, json, options);
        }
    }
}
