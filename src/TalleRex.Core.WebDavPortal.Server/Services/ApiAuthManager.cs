/*
 * Authenticates portal users and agent devices against the enterprise server, and caches the
 * results in a shared memory cache so that repeated checks skip the remote call. Credentials go
 * through ValidateAuthenticationData, which checks the success cache, then the throttle, then a
 * short-lived denial cache, and finally the Organizations or WindowsAgent proxy, depending on
 * whether the login contains "@". Device checks pair a device GUID with an API key and use the
 * same caches under a separate access prefix. Login builds an ApiAuthUser from the Exchange
 * account and its organization and signs it into the current HttpContext. The Check* methods
 * combine the credential, device and sign-in steps in the order each agent scenario requires.
 */
#pragma warning disable keepthisline

using Microsoft.Extensions.Caching.Memory;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Extensions;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Common;
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Security.Authentication;
using System.Security.Claims;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class ApiAuthManager : IScopedService
    {
        private readonly CryptoManager _cryptography;
        private readonly IDistributedMemoryCache _memoryCache;
        private readonly IProxyProvider _proxyProvider;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly PasswordCheckThrottle _passwordCheckThrottle;
        /// <summary>
        /// Minutes that a confirmed login, a confirmed device key or a looked-up Exchange account
        /// stays in the cache before the remote server is asked again.
        /// </summary>
        private const int ACCOUNT_CACHE_TIMEOUT = 5;

        /// <summary>
        /// Failed checks are remembered for only 30 seconds, so a corrected password or key is
        /// accepted again soon. Repeats of the same wrong pair within that window are answered
        /// without a remote call.
        /// </summary>
        const int DENIAL_CACHE_TIMEOUT_SECONDS = 30;


        public ApiAuthManager(CryptoManager cryptography, 
            IDistributedMemoryCache memoryCache, 
            IProxyProvider proxyProvider,
            IHttpContextAccessor httpContextAccessor,
            PasswordCheckThrottle passwordCheckThrottle)
        {
            _cryptography = cryptography;
            _memoryCache = memoryCache;
            _proxyProvider = proxyProvider;
            _httpContextAccessor = httpContextAccessor;
            _passwordCheckThrottle = passwordCheckThrottle;
        }

        /// <summary>
        /// Records a successful check under a key made of prefix, login and the base64 SHA-1 of the
        /// password, e.g. "CachedAccess_alice_&lt;hash&gt;", so only the exact same pair matches
        /// it. Cache errors are logged and swallowed, so a failed write never fails the check
        /// itself.
        /// </summary>
        private void AddCachedAccess(string login, string password, string prefix = "CachedAccess")
        {
            try
            {
                string key = $"{prefix}_{login}_{_cryptography.SHA1(password)}";
                _memoryCache.Set(key, "access", DateTime.Now.AddMinutes(ACCOUNT_CACHE_TIMEOUT));
            }
            catch (Exception ex)
            {
                Log.WriteError("AddCachedAccess", ex);
            }
        }

        /// <summary>
        /// Returns true only when the entry for this exact login/password pair holds "access".
        /// Empty input, a miss or a cache error all return false, which sends the caller on to the
        /// full check.
        /// </summary>
        private bool IsCachedAccessValid(string login, string password, string prefix = "CachedAccess")
        {
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            try
            {
                string key = $"{prefix}_{login}_{_cryptography.SHA1(password)}";

                object? value;
                _memoryCache.TryGetValue(key, out value);

                return value?.ToString() == "access";
            }
            catch (Exception ex)
            {
                Log.WriteError("IsCachedAccessValid", ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same key scheme as AddCachedAccess, but with a fixed "CachedDenial_" prefix and
        /// a 30-second expiry. Device GUID/API key pairs share this prefix with user logins.
        /// </summary>
        private void AddCachedDenial(string login, string secret)
        {
            try
            {
                string key = $"CachedDenial_{login}_{_cryptography.SHA1(secret)}";
                _memoryCache.Set(key, "denied", DateTime.Now.AddSeconds(DENIAL_CACHE_TIMEOUT_SECONDS));
            }
            catch (Exception ex)
            {
                Log.WriteError("AddCachedDenial", ex);
            }
        }

        /// <summary>
        /// Mirrors IsCachedAccessValid for "denied" entries. A false result means "not known to be
        /// wrong", not "valid".
        /// </summary>
        private bool IsCachedDenialValid(string login, string secret)
        {
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(secret))
            {
                return false;
            }

            try
            {
                string key = $"CachedDenial_{login}_{_cryptography.SHA1(secret)}";

                object? value;
                _memoryCache.TryGetValue(key, out value);

                return value?.ToString() == "denied";
            }
            catch (Exception ex)
            {
                Log.WriteError("IsCachedDenialValid", ex);
                return false;
            }
        }

        /// <summary>
        /// A cached success returns at once without passing through the throttle. An empty or null
        /// login skips the throttle and runs the uncached check directly. Otherwise the uncached
        /// check is handed to _passwordCheckThrottle.CheckAsync as a delegate, together with the
        /// current HttpContext, the login and the password.
        /// </summary>
        public async Task<bool> ValidateAuthenticationData(string login, string password)
        {
            if (IsCachedAccessValid(login, password))
            {
                return true;
            }

            if (string.IsNullOrEmpty(login))
            {
                return await ValidateUncachedAuthenticationData(login, password);
            }

            return await _passwordCheckThrottle.CheckAsync(
                _httpContextAccessor.HttpContext, login, password,
                () => ValidateUncachedAuthenticationData(login, password));
        }

        /// <summary>
        /// A null login fails outright, and a cached denial fails without a remote call. A login
        /// such as "user@org" is checked by the Organizations proxy, while one without "@", such as
        /// "agent01", goes to the WindowsAgent userless check. Remote exceptions are logged and
        /// rethrown with nothing cached, so the next attempt calls the server again.
        /// </summary>
        private async Task<bool> ValidateUncachedAuthenticationData(string login, string password)
        {
            if (login == null)
            {
                return false;
            }

            if (IsCachedDenialValid(login, password))
            {
                return false;
            }


            bool valid;

            try
            {
                valid = login.Contains("@") ? await _proxyProvider.Organizations
                        .ValidateCredentialsWithExceptionsAsync(login, password, null)
                    : await _proxyProvider.WindowsAgent.CheckUserlessCredentialsWithExceptionsAsync(login, password, null);
            }
            catch (Exception ex)
            {
                Log.WriteError("ValidateAuthenticationData", ex);
                throw;
            }

            // Because both outcomes are cached, the same pair is not sent to the server again for
            // 5 minutes after a success or 30 seconds after a failure.
            if (valid)
            {
                AddCachedAccess(login, password);
            }
            else
            {
                AddCachedDenial(login, password);
            }

            return valid;
        }

        /// <summary>
        /// Looks up the account by login and caches only non-null results, for
        /// ACCOUNT_CACHE_TIMEOUT minutes. An unknown login is queried again on every call.
        /// </summary>
        private async Task<SimpleExchangeAccount?> GetCachedUser(string login)
        {
            string key = $"CachedAccount_{login}";

            _memoryCache.TryGetValue(key, out SimpleExchangeAccount? value);

            if (value == null)
            {
                value = await _proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(login);
                if (value != null)
                {
                    _memoryCache.Set(key, value, DateTime.Now.AddMinutes(ACCOUNT_CACHE_TIMEOUT));
                }
            }

            return value;
        }

        /// <summary>
        /// Requires a non-empty login and password that pass ValidateAuthenticationData, plus an
        /// existing account; otherwise it throws AuthenticationException before anything is signed
        /// in.
        /// </summary>
        public async Task Login(string login, string password)
        {
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password) || !await ValidateAuthenticationData(login, password))
            {
                throw new AuthenticationException($"Failed to log in {login}");
            }
            
            var exchangeAccount = await GetCachedUser(login);

            // exchangeAccount comes from GetCachedUser; a missing account fails the log in.
            if (exchangeAccount == null)
            {
                throw new AuthenticationException($"Failed to log in {login}");
            }
            // The account's ItemID is used to fetch its organization, whose OrganizationId goes
            // into the principal.
            var user = await _proxyProvider.Organizations.GetOrganizationAsync(exchangeAccount.ItemID);

            var principal = new ApiAuthUser(
                login,
                exchangeAccount,
                user.OrganizationId);

            // SignInAsync hands the principal to the default sign-in scheme. Assigning
            // HttpContext.User as well lets the User property return it later in this same
            // request.
            await _httpContextAccessor.HttpContext.SignInAsync(principal);
            _httpContextAccessor.HttpContext.User = principal;
        }

        /// <summary>
        /// A cached access returns at once, and a cached denial throws without a remote call.
        /// Otherwise the WindowsAgent proxy decides and the outcome is cached. Failure is reported
        /// by UnauthorizedAccessException; success simply returns.
        /// </summary>
        public async Task CheckGuidApiKeyAccess(AgentAccount agentAccount)
        {
            string deviceGuid = agentAccount.DeviceGuid.ToString();

            if (this.IsCachedAccessValid(deviceGuid, agentAccount.ApiKey, "CachedDeviceAccess"))
            {
                return;
            }

            if (IsCachedDenialValid(deviceGuid, agentAccount.ApiKey))
            {
                throw new UnauthorizedAccessException($"Guid {deviceGuid?.AutoEllipses(5)} or ApiKey {agentAccount.ApiKey?.AutoEllipses(5)} is incorrect (cached)");
            }

            bool validStu = await _proxyProvider.WindowsAgent.CheckGuidApiKeyAccessAsync(
                 agentAccount.DeviceGuid,
                 agentAccount.ApiKey);

            if (!validStu)
            {
                this.AddCachedDenial(deviceGuid, agentAccount.ApiKey);

                throw new UnauthorizedAccessException($"Guid {deviceGuid?.AutoEllipses(5)} or ApiKey {agentAccount.ApiKey?.AutoEllipses(5)} is incorrect");
            }

            // Stored under the "CachedDeviceAccess" prefix, so a device key never matches a user
            // login entry in the access cache.
            this.AddCachedAccess(deviceGuid, agentAccount.ApiKey, "CachedDeviceAccess");
        }

        /// <summary>
        /// Credentials are checked first, and a failure throws before the device key is looked at.
        /// Both must pass, and nobody is signed in here.
        /// </summary>
        public async Task CheckAccess(AgentAccount agentAccount)
        {
            if (!await ValidateAuthenticationData(agentAccount.Login, agentAccount.Password))
            {
                throw new UnauthorizedAccessException($"Login or Password is incorrect (Login: {agentAccount.Login?.AutoEllipses(5)}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)})");
            }

            await this.CheckGuidApiKeyAccess(agentAccount);
        }

        /// <summary>
        /// Service-level agents are checked by device key only. Other agents need both valid
        /// credentials and a valid key, and are then signed in unless their registration is
        /// userless.
        /// </summary>
        public async Task CheckAccessAllowServiceLevel(AgentAccount agentAccount)
        {
            if (agentAccount == null)
            {
                throw new Exception($"AgentAccount is null");
            }

            if (!agentAccount.IsServiceLevel)
            {
                await this.CheckAccess(agentAccount);

                // do not auth if userless
                if (!agentAccount.IsUserlessRegistration)
                {
                    await this.Login(agentAccount.Login, agentAccount.Password);
                }
            }
            else
            {
                await this.CheckGuidApiKeyAccess(agentAccount);
            }
        }

        /// <summary>
        /// Registration accepts either valid credentials or a valid device key. If the credential
        /// check throws, the device key is tried, and if that fails too, the original exception is
        /// rethrown. Valid credentials sign the user in. Invalid credentials fall back to the
        /// device key, and if that also fails, a single UnauthorizedAccessException reports both
        /// failures.
        /// </summary>
        public async Task CheckAccessForDeviceRegistration(AgentAccount agentAccount)
        {
            bool credentialsValid = false;
            Exception? credentialsError = null;

            try
            {
                credentialsValid = await ValidateAuthenticationData(agentAccount.Login, agentAccount.Password);
            }
            catch (Exception ex)
            {
                credentialsError = ex;
            }

            // Runs only after the device key check succeeds, so callers see a null Login and
            // Password whenever access was granted by the key alone.
            void WipeCredentials()
            {
                agentAccount.Login = null;
                agentAccount.Password = null;
            }

            if (credentialsError != null)
            {
                try
                {
                    await this.CheckGuidApiKeyAccess(agentAccount);
                    WipeCredentials();
                }
                catch
                {
                    // ExceptionDispatchInfo rethrows the credential error with its original stack
                    // trace; the device-key exception is discarded.
                    ExceptionDispatchInfo.Capture(credentialsError).Throw();
                }
                return;
            }

            if (credentialsValid)
            {
                await this.Login(agentAccount.Login, agentAccount.Password);
                return;
            }

            try
            {
                await this.CheckGuidApiKeyAccess(agentAccount);
                WipeCredentials();
            }
            catch (Exception ex)
            {
                // Login is still intact here, because WipeCredentials runs only after a successful
                // key check.
                throw new UnauthorizedAccessException($"Login or Password is incorrect (Login: {agentAccount.Login?.AutoEllipses(5)}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}). Then we got also: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the ApiAuthUser that Login placed in HttpContext.User during this request.
        /// Otherwise it wraps any authenticated principal that has a name, and returns null for
        /// anonymous callers.
        /// </summary>
        public ApiAuthUser? User
        {
            get
            {
                ClaimsPrincipal? user = _httpContextAccessor.HttpContext.User;
                if (user is ApiAuthUser ex)
                {
                    return ex;
                }

                if ((user.Identity?.IsAuthenticated ?? false)
                    && user.Identity.Name != null)
                {
                    return new ApiAuthUser(user);
                }

                return null;
            }
        }
    }
}
