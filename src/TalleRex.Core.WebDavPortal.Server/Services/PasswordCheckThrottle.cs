using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    // Counts password verification failures only. Successful verifications are never counted and
    // are never delayed. A successful check clears the login and login + address counters; the
    // address counter is left as it is.
    public class PasswordCheckThrottle : ISingletonService
    {
        // Per source address: caps an attacker guessing one password against many logins.
        public const int MaxFailuresPerAddress = 60;
        // Per login: catches the same attempt spread across several addresses.
        public const int MaxFailuresPerLogin = 200;
        // Per login + address: a NAT/proxy address can stand for many users, so one address must not
        // be able to lock a login out on its own.
        public const int MaxFailuresPerLoginAndAddress = 10;
        /// <summary>
        /// Lifetime of each counter and of each wrong-password marker. It is also the retry delay
        /// given when an attempt is refused.
        /// </summary>
        public static readonly TimeSpan Window = TimeSpan.FromMinutes(15);

        // One failure per distinct wrong password, whatever the attempt's MFA code was. Without
        // this an attacker holding a valid password could burn the per-login budget by pairing it
        // with an unbounded set of bogus MFA codes, locking the legitimate user out.
        private readonly IMemoryCache _cache = new MemoryCache(new MemoryCacheOptions { SizeLimit = null });

        // Credential checks in progress per counter key; guarded by Lock.
        private readonly Dictionary<string, int> _pending = new Dictionary<string, int>();

        /// <summary>
        /// Immutable: every increment replaces the cached Counter with a new one.
        /// </summary>
        private sealed class Counter
        {
            public Counter(int count, DateTimeOffset expires)
            {
                Count = count;
                Expires = expires;
            }

            public int Count { get; }
            public DateTimeOffset Expires { get; }
        }

        /// <summary>
        /// Static lock: reads and updates of all counters are serialized, so a block check and a
        /// later increment never interleave with another request's update.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// " Alice@X " becomes "alice@x"; null becomes the empty string.
        /// </summary>
        private static string Normalize(string login) => (login ?? string.Empty).Trim().ToLowerInvariant();

        private static string LoginKey(string login) => "PasswordCheckThrottle:login:" + Normalize(login);

        /// <summary>
        /// With no address, every such request for one login shares the key "login|".
        /// </summary>
        private static string PairKey(string login, string address) => "PasswordCheckThrottle:pair:" + Normalize(login) + "|" + address;

        private static string AddressKey(string address) => "PasswordCheckThrottle:ip:" + address;

        /// <summary>
        /// Only a SHA-256 hash of the password goes into the key, not the password itself.
        /// </summary>
        private static string WrongPasswordKey(string login, string password)
        {
            var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
            return "PasswordCheckThrottle:wrong:" + Normalize(login) + "|" + hash;
        }

        // The address with any IPv4-in-IPv6 mapping removed. Null when there is no connection to
        // take one from.
        public static string AddressOf(HttpContext http)
        {
            var address = http?.Connection.RemoteIpAddress;
            if (address == null) return null;
            return (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString();
        }

        /// <summary>
        /// With no address, only the login and pair counters are checked. Checks still in progress
        /// count as failures.
        /// </summary>
        public bool IsBlocked(string login, string address)
        {
            lock (Lock)
            {
                return Load(LoginKey(login)) >= MaxFailuresPerLogin
                    || Load(PairKey(login, address)) >= MaxFailuresPerLoginAndAddress
                    || (!string.IsNullOrEmpty(address) && Load(AddressKey(address)) >= MaxFailuresPerAddress);
            }
        }

        // Counts a failure against the login, the login+address pair and the address.
        public void RecordFailure(string login, string address)
        {
            lock (Lock)
            {
                Increment(LoginKey(login));
                Increment(PairKey(login, address));
                if (!string.IsNullOrEmpty(address)) Increment(AddressKey(address));
            }
        }

        // Runs a credential check under the throttle: refused up front when the login, the
        // login + address or the address is locked out, and a failed password counted once per
        // distinct wrong password.
        public async Task<bool> CheckAsync(HttpContext http, string login, string password, Func<Task<bool>> check)
        {
            var address = AddressOf(http);

            // When blocked, the credential check is never run. A check still in progress counts
            // against the limits until its outcome is recorded.
            lock (Lock)
            {
                if (IsBlocked(login, address))
                    throw new PasswordCheckThrottledException(Window);
                AdjustPending(login, address, 1);
            }

            bool proceeded;
            try
            {
                proceeded = await check();

                if (proceeded)
                    RecordSuccess(login, address);
                else
                    RecordWrongPassword(login, password, address);
            }
            finally
            {
                lock (Lock) AdjustPending(login, address, -1);
            }

            return proceeded;
        }

        private int Load(string key) => CountOf(key) + (_pending.TryGetValue(key, out var n) ? n : 0);

        private void AdjustPending(string login, string address, int delta)
        {
            foreach (var key in new[] { LoginKey(login), PairKey(login, address), string.IsNullOrEmpty(address) ? null : AddressKey(address) })
            {
                if (key == null) continue;
                var n = (_pending.TryGetValue(key, out var c) ? c : 0) + delta;
                if (n > 0) _pending[key] = n; else _pending.Remove(key);
            }
        }

        // A wrong password counts once per distinct password, whatever the MFA code of the attempt
        // was.
        private void RecordWrongPassword(string login, string password, string address)
        {
            var key = WrongPasswordKey(login, password);

            lock (Lock)
            {
                // The same wrong password repeated within the window is not counted again.
                if (_cache.TryGetValue(key, out _))
                    return;

                _cache.Set(key, true, Window);
                RecordFailure(login, address);
            }
        }

        // A correct password clears the login and login + address counters; the address counter
        // stays.
        public void RecordSuccess(string login, string address = null)
        {
            lock (Lock)
            {
                _cache.Remove(LoginKey(login));
                _cache.Remove(PairKey(login, address));
            }
        }

        private int CountOf(string key) => _cache.TryGetValue<Counter>(key, out var counter) && counter != null ? counter.Count : 0;

        private void Increment(string key)
        {
            var now = DateTimeOffset.UtcNow;
            var existing = _cache.TryGetValue<Counter>(key, out var c) && c != null ? c : null;
            // The window does not restart while the counter is climbing; it opens again once the
            // earlier failures have aged out.
            var expires = existing?.Expires ?? now + Window;
            // Example: a first failure at 10:00 expires at 10:15. A second failure at 10:10 gives
            // count 2, still expiring at 10:15.
            _cache.Set(key, new Counter((existing?.Count ?? 0) + 1, expires), expires);
        }
    }
}
