/*
 * Handles the portal's sign-in traffic as an ASP.NET Core API controller: branding images served
 * from cached data URLs, cookie sign-in after a credential check, external login, password reset
 * and completion of pending device sign-ins with a signed JWT. Most actions forward to remote
 * proxies on `_proxies` and map the result to UI types. External login spans two requests:
 * `GetExternalLoginChallengeUrl` writes the login type, callback URL and callback type into
 * session, and the `/Account/ExternalLogin` callback reads them back, then clears them.
 * `_memoryCache` holds the one-minute password-reset throttle keys and the per-login feed URL and
 * feed response cached after a successful login.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Extensions;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Mapper;
using TalleRex.Base.Common;
using TalleRex.Core.WebDavPortal.Server.Security;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebDavPortal.Dto.Common;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Security;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Microsoft.IdentityModel.Tokens;

namespace TalleRex.Core.WebDavPortal.Server.Controllers
{
    /// <summary>
    /// `[controller]` resolves to "Auth", so each action is reached at api/Auth/{ActionName}.
    /// `[ApiController]` answers with 400 when model validation fails, for example the
    /// `StringLength(8000)` limit on `WriteAuditLog`.
    /// </summary>
    [ApiController, Route("api/[controller]/[action]")]
    public class AuthController : ControllerBase, TalleRex.Core.WebDavPortal.Controllers.IAuthController
    {
        /// <summary>
        /// Every remote call in this controller goes through this provider, including the audit-log
        /// writes in the catch blocks.
        /// </summary>
        private readonly IProxyProvider _proxies;
        private readonly CacheService _cacheService;
        /// <summary>
        /// Holds device sign-in sessions. `CompleteDeviceAuth` reads a session and then either
        /// fails it or completes it with tokens.
        /// </summary>
        private readonly DeviceAuthSessionStore _deviceAuthStore;
        private readonly IConfiguration _configuration;
        private readonly TalleRex.EnterpriseServer.Code.Auth.IAuthController _esAuth;
        /// <summary>
        /// Shared by two unrelated uses: the password-reset throttle keys and the feed URL and
        /// feed-content entries keyed by login.
        /// </summary>
        private readonly IDistributedMemoryCache _memoryCache;
        private readonly FeedAppsConstants _feedAppsConstants;
        private readonly IOrganizationController _organizationController;
        private readonly RemoteAppsQuotaService _remoteAppsQuota;
        private readonly IExternalDnsResolver _externalDnsResolver;

        /// <summary>
        /// These four session keys carry external-login state from the challenge request to the
        /// callback. They are removed together by `CleanupExternalLoginSessionValues`.
        /// </summary>
        private const string SessionExternalLoginTypeKey = "externalLoginType";
        private const string SessionExternalLoginCallbackUrlKey = "externalLoginCallbackUrl";
        private const string SessionExternalLoginCallbackTypeKey = "externalLoginCallbackType";
        private const string SessionExternalLoginRetryCountKey = "externalLoginRetryCount";
        /// <summary>
        /// Caps the follow-up redirects in one attempt. Stored counts 0 and 1 still redirect, so
        /// the third `RedirectRequired` in a row is treated as a failure.
        /// </summary>
        private const int MaxExternalLoginRetries = 2;

        public AuthController(
            IProxyProvider proxyProvider,
            CacheService cacheService,
            DeviceAuthSessionStore deviceAuthStore,
            IConfiguration configuration,
            TalleRex.EnterpriseServer.Code.Auth.IAuthController esAuth,
            IDistributedMemoryCache memoryCache,
            FeedAppsConstants feedAppsConstants,
            IOrganizationController organizationController,
            RemoteAppsQuotaService remoteAppsQuota,
            IExternalDnsResolver externalDnsResolver)
        {
            this._externalDnsResolver = externalDnsResolver;
            this._proxies = proxyProvider;
            this._cacheService = cacheService;
            this._deviceAuthStore = deviceAuthStore;
            this._configuration = configuration;
            this._esAuth = esAuth;
            this._memoryCache = memoryCache;
            this._feedAppsConstants = feedAppsConstants;
            this._organizationController = organizationController;
            this._remoteAppsQuota = remoteAppsQuota;
        }

        [HttpGet]
        public async Task<FileResult> Favicon()
        {
            // Cached under one fixed key with a one-hour absolute lifetime, so a branding change
            // shows up at the latest after the entry expires.
            var result =
                await _cacheService.GetOrCreateAbsoluteAsync("Favicon", TimeSpan.FromHours(1), async () =>
                {
                    var policy = await GetBrandingPolicy();
                    // The policy value is a data URL. A split on commas yields exactly two parts
                    // only when the header and the Base64 payload are separated by a single comma.
                    var split = policy?.FaviconUrl?.Split(",");
                    if (split is { Length: 2 } && split[0].EndsWith("base64"))
                    {
                        var data = Convert.FromBase64String(split[1]);
                        // Uses the same media-type extraction as `BuildImageFileResult`. The
                        // worked example is on that method.
                        var mimeType = split[0].Split(';').First().Split(':').Last().Trim();
                        return new FileContentResult(data, mimeType);
                    }
                    return null;
                });
            return result;
        }

        [HttpGet]
        public async Task<FileResult> AppleTouchIcon()
        {
            var result =
                await _cacheService.GetOrCreateAbsoluteAsync("AppleTouchIcon", TimeSpan.FromHours(1), async () =>
                {
                    var policy = await GetBrandingPolicy();
                    return BuildImageFileResult(policy?.AppleTouchIconWebDav);
                });
            return result;
        }

        /// <summary>
        /// Returns the chosen login/reset-password focus image, decoded from the BrandingPolicy data URL.
        /// 1 hour cache mirrors AppleTouchIcon.
        /// </summary>
        [HttpGet]
        public async Task<FileResult> FocusImage(FocusImageType type = FocusImageType.Login)
        {
            // The key includes the enum value, so the Login and ResetPassword images are cached as
            // separate entries.
            var result =
                await _cacheService.GetOrCreateAbsoluteAsync($"FocusImage:{type}", TimeSpan.FromHours(1), async () =>
                {
                    var policy = await GetBrandingPolicy();
                    // A null policy or an enum value outside the two known ones gives a null data
                    // URL, which `BuildImageFileResult` turns into a null result.
                    var dataUrl = policy == null ? null : type switch
                    {
                        FocusImageType.Login => policy.FocusImageWebDav,
                        FocusImageType.ResetPassword => policy.FocusImageResetPasswordWebDav,
                        _ => null
                    };
                    return BuildImageFileResult(dataUrl);
                });
            return result;
        }

        /// <summary>
        /// Turns a data URL into file bytes plus a content type. For "data:image/png;base64,iVBO…",
        /// the header "data:image/png;base64" ends with "base64". Its part before ';' is
        /// "data:image/png", and the text after ':' gives "image/png".
        /// </summary>
        private static FileContentResult BuildImageFileResult(string dataUrl)
        {
            // Empty input and malformed input both return null instead of throwing.
            if (string.IsNullOrEmpty(dataUrl)) return null;
            var split = dataUrl.Split(",");
            // Rejects a missing payload, extra commas, and headers that are not Base64-encoded.
            if (split.Length != 2 || !split[0].EndsWith("base64")) return null;
            // `Convert.FromBase64String` throws `FormatException` on a payload that is not valid
            // Base64. Nothing here catches it.
            var data = Convert.FromBase64String(split[1]);
            var mimeType = split[0].Split(';').First().Split(':').Last().Trim();
            return new FileContentResult(data, mimeType);
        }

        [HttpPost]
        public async Task<TalleRex.Core.WebDavPortal.Dto.Auth.AuthorizedUser> CurrentUserInfo()
        {
            // Reads everything from the cookie principal that `SignInAsync` built. Email and
            // AccountId come back null when those claims are absent, and IsAuthenticated is false
            // when there is no identity.
            var result = await Task.FromResult(new TalleRex.Core.WebDavPortal.Dto.Auth.AuthorizedUser
            {
                IsAuthenticated = User.Identity?.IsAuthenticated ?? false,
                UserName = User.Identity?.Name,
                Email = User.Claims.FirstOrDefault(o => o.Type == ClaimTypes.Email)?.Value,
                AccountId = User.Claims.FirstOrDefault(o => o.Type == "AccountId")?.Value
            });
            return result;
        }

        [HttpPost, AllowAnonymous]
        public async Task<string> GetChatBeaconScript()
        {
            // Anonymous callers pass a null user to the script generator.
            TalleRex.EnterpriseServer.Base.Users.WebDavLoginUserInfo userInfo = null;
            if (User.Identity?.IsAuthenticated ?? false)
            {
                var loginName = User.Identity.Name;
                userInfo = new TalleRex.EnterpriseServer.Base.Users.WebDavLoginUserInfo
                {
                    LoginName = loginName,
                    AccountName = loginName,
                    DisplayName = User.Claims.FirstOrDefault(o => o.Type == "DisplayName")?.Value ?? loginName
                };
            }
            // The generated script text is returned as-is to the caller.
            var result = await _proxies.WebDavAuth.GenerateChatBeaconIntegrationScriptWebDavPortalAsync(userInfo);
            return result;
        }

        [HttpPost]
        public Task DeleteCookie(string key)
        {
            // Removes the named cookie from the browser by sending an expired cookie with that
            // name.
            Response.Cookies.Delete(key);
            return Task.CompletedTask;
        }

        [HttpPost]
        public async Task<BrandingPolicy> GetBrandingPolicy()
        {
            // Also called directly by the image actions above, where its result is cached rather
            // than fetched on every request.
            var result = await _proxies.Auth.GetBrandingPolicyAsync();
            return result.ToBrandingPolicy();
        }

        [HttpPost]
        public async Task<string> GetRecaptchaPublicKey()
        {
            var result = await _proxies.Auth.GetRecaptchaPublicKeyAsync();
            return result;
        }

        [HttpPost]
        public Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType)
        {
            // The destination is always the WebDAV web portal. Only the login type varies with the
            // caller's choice.
            return _proxies.Auth.IsExternalLoginEnabledAsync(
                ExternalLoginDest.WebDAVWeb,
                externalLoginType.ToExternalLoginType());
        }

        [HttpPost, Authorize]
        public async Task Logout()
        {
            // Removes the authentication cookie issued by `SignInAsync`.
            await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
        }

        /// <summary>
        /// Anonymous callers are allowed, so the "ClientAuditLog" rate-limiting policy is what
        /// throttles this endpoint.
        /// </summary>
        [HttpPost, AllowAnonymous, Microsoft.AspNetCore.RateLimiting.EnableRateLimiting("ClientAuditLog")]
        public async Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, [StringLength(8000)] string message, int? refId)
        {
            var isAuthenticated = User.Identity?.IsAuthenticated ?? false;
            // `ClientAuditLogPolicy` receives the authentication flag for both the severity and
            // the message, so anonymous and signed-in entries can be handled differently. `refId`
            // is padded to nine digits, so 42 becomes "000000042", and a null `refId` leaves the
            // item name null.
            await _proxies.Auth.WriteAuditLogAsync(
                severity: ClientAuditLogPolicy.Severity(severity.ToAuditLogSeverity(), isAuthenticated),
                source: AuditLogSource.WebDAVPortalClient,
                taskName: taskName.ToString(),
                itemName: refId?.ToString("D9"),
                message: ClientAuditLogPolicy.Message(message, GetClientIP(), isAuthenticated));
        }

        private string GetClientIP()
        {
            return HttpRequestHelper.GetClientIP(Request);
        }

        [HttpPost]
        public async Task<bool> IsCaptchaRequired(string username)
        {
            // The server decides on a captcha from both the user name and the caller's IP address.
            var loginAttemptIP = GetClientIP();
            var result = await _proxies.Auth.IsCaptchaRequiredAsync(username, loginAttemptIP);
            return result;
        }

        /// <summary>
        /// Remove from session all values used by the external login callback redirect.
        /// </summary>
        private void CleanupExternalLoginSessionValues()
        {
            // Called after each final outcome of a callback. Without it, a later callback could
            // reuse a stale callback URL, callback type or retry count.
            HttpContext.Session.Remove(SessionExternalLoginTypeKey);
            HttpContext.Session.Remove(SessionExternalLoginCallbackUrlKey);
            HttpContext.Session.Remove(SessionExternalLoginCallbackTypeKey);
            HttpContext.Session.Remove(SessionExternalLoginRetryCountKey);
        }

        [HttpPost]
        public async Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl,
            ExternalLoginCallbackTypeUi callbackType)
        {
            // The enums are stored as ints because session stores only strings, ints and bytes.
            // `ExternalLogin` casts them back when the provider redirects to the callback.
            HttpContext.Session.SetInt32(SessionExternalLoginTypeKey, (int)externalLoginType);
            HttpContext.Session.SetString(SessionExternalLoginCallbackUrlKey, callbackUrl);
            HttpContext.Session.SetInt32(SessionExternalLoginCallbackTypeKey, (int)callbackType);
            // Clearing the retry count lets each new attempt start from zero redirects.
            HttpContext.Session.Remove(SessionExternalLoginRetryCountKey);

            var result = await _proxies.Auth.GetExternalLoginChallengeUrlAsync(
                ExternalLoginDest.WebDAVWeb,
                externalLoginType.ToExternalLoginType());
            return result;
        }

        /// <summary>
        /// The `~/` prefix bypasses the controller's route template, so this action answers at the
        /// absolute path /Account/ExternalLogin, which the identity provider calls back.
        /// </summary>
        [HttpGet, Route("~/Account/ExternalLogin")]
        public async Task ExternalLogin()
        {
            // This is null when the session expired or no challenge was issued. Both handlers then
            // fall back to a default local path.
            var externalLoginCallbackUrl = HttpContext.Session.GetString(SessionExternalLoginCallbackUrlKey);
            // The whole query string from the identity provider is parsed into key/value pairs and
            // forwarded unchanged. A missing query string parses as empty.
            var args = HttpUtility.ParseQueryString(Request.QueryString.Value ?? "").ToKeyValueArray();
            // A missing session value falls back to the login type whose value is 1. A missing
            // callback type falls back to 0, and any type except UserAssociation takes the
            // authorization path.
            var externalLoginType = (ExternalLoginTypeUi)(HttpContext.Session.GetInt32(SessionExternalLoginTypeKey) ?? 1);
            var externalLoginTypeMapped = externalLoginType.ToExternalLoginType();
            var callbackType = (ExternalLoginCallbackTypeUi)(HttpContext.Session.GetInt32(SessionExternalLoginCallbackTypeKey) ?? 0);

            if (callbackType == ExternalLoginCallbackTypeUi.UserAssociation)
                await ExternalLoginCallbackUserAssociation(externalLoginTypeMapped, externalLoginCallbackUrl, args);
            else
                await ExternalLoginCallbackAuthorization(externalLoginTypeMapped, externalLoginCallbackUrl, args);
        }

        private async Task ExternalLoginCallbackUserAssociation(
            ExternalLoginType externalLoginType,
            string externalLoginCallbackUrl,
            KeyValue[] args)
        {
            // Only an explicit false redirects home. If `Identity` is null the comparison is
            // false, and the method goes on.
            if (User.Identity?.IsAuthenticated == false)
            {
                Response.Redirect("/");
                return;
            }

            // The query string is stripped from the redirect target before the result flag is
            // added. "/account/edit?tab=2" becomes "/account/edit", and the user lands on
            // "/account/edit?externalLoginAssociated=true".
            var basePath = GetLocalRedirectUrl(externalLoginCallbackUrl, "/account/edit").Split('?')[0];

            try
            {
                var result = await _proxies.Users.GetExternalLoginIdentityFromMsGraphAsync(
                    ExternalLoginDest.WebDAVWeb, externalLoginType, args);

                // The provider may need another round trip. Session state is kept so the next
                // callback comes back here with the same type and URL.
                if (!string.IsNullOrEmpty(result.RedirectUrl))
                {
                    Response.Redirect(result.RedirectUrl);
                    return;
                }

                // A missing AccountId claim becomes "0". A non-numeric value makes `int.Parse`
                // throw, which the catch below turns into the false flag.
                var accountId = User.Claims.FirstOrDefault(c => c.Type == "AccountId")?.Value ?? "0";
                await _proxies.ExchangeServer.AssociateExternalLoginAsync(externalLoginType, int.Parse(accountId), result.Identity);

                CleanupExternalLoginSessionValues();
                Response.Redirect(basePath + "?externalLoginAssociated=true");
            }
            catch (Exception ex)
            {
                // Any failure, including a failed lookup or association, is logged as a warning.
                // The user is then sent back with `externalLoginAssociated=false`.
                await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAVPortal,
                    "ExternalLoginAssociation", null, ex.Message);
                CleanupExternalLoginSessionValues();
                Response.Redirect(basePath + "?externalLoginAssociated=false");
            }
        }

        private async Task ExternalLoginCallbackAuthorization(
            ExternalLoginType externalLoginType,
            string externalLoginCallbackUrl,
            KeyValue[] args)
        {
            ExternalAuthResultUi authResult;
            try
            {
                // The provider's query arguments go to the server, which returns either a final
                // result or a request for another redirect.
                var apiResult = await _proxies.WebDavAuth.ExternalLoginAsync(externalLoginType, args);

                if (apiResult.Result == ExternalAuthResultCode.RedirectRequired)
                {
                    // The retry count lives in session, so it survives the round trip through the
                    // provider between callbacks.
                    var retryCount = HttpContext.Session.GetInt32(SessionExternalLoginRetryCountKey) ?? 0;
                    if (retryCount < MaxExternalLoginRetries)
                    {
                        HttpContext.Session.SetInt32(SessionExternalLoginRetryCountKey, retryCount + 1);
                        Response.Redirect(apiResult.RedirectUrl);
                        return;
                    }
                    // Once the cap is reached, the loop is logged and ends as an ordinary failure
                    // instead of redirecting again.
                    await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAVPortal,
                        "ExternalLogin", null, "External login redirect retry limit reached.");
                    authResult = new ExternalAuthResultUi
                    {
                        Result = ExternalAuthResultCodeUi.Failed
                    };
                }
                else
                {
                    // Any result other than `RedirectRequired` is mapped to the UI type unchanged.
                    authResult = apiResult.ToExternalAuthResultUi();
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a Failed result, so the user still gets the cookie and the
                // redirect below rather than an error page.
                await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAVPortal,
                    "ExternalLogin", null, ex.Message);
                authResult = new ExternalAuthResultUi
                {
                    Result = ExternalAuthResultCodeUi.Failed
                };
            }

            // Runs on every path that reaches here, so the next challenge starts from clean state.
            CleanupExternalLoginSessionValues();

            // The result is serialized to JSON and URL-encoded so it is a valid cookie value. With
            // a five-minute MaxAge, the page at the callback URL must read the outcome soon after
            // the redirect.
            var cookieValue = WebUtility.UrlEncode(JsonConvert.SerializeObject(authResult));
            Response.Cookies.Append(AuthConsts.ExternalLoginCookieName, cookieValue, new CookieOptions
            {
                MaxAge = TimeSpan.FromMinutes(5)
            });
            Response.Redirect(GetLocalRedirectUrl(externalLoginCallbackUrl, "/"));
        }

        private string GetLocalRedirectUrl(string url, string fallback)
        {
            if (string.IsNullOrEmpty(url))
                return fallback;
            if (Url.IsLocalUrl(url))
                return url;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri)
                && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp)
                && string.Equals(uri.Authority, Request.Host.Value, StringComparison.OrdinalIgnoreCase))
                return url;
            return fallback;
        }

        [HttpPost]
        public async Task<AuthResultUi> Login(LoginModel data)
        {
            // Requests without a login or password are refused before any remote call or IP
            // lookup.
            if (data == null || string.IsNullOrEmpty(data.Login) || string.IsNullOrEmpty(data.Password))
            {
                return new()
                {
                    Result = AuthResultCodeUi.InvalidModel,
                };
            }

            // The client IP travels with the credentials, so the server can track attempts per
            // address.
            var result = await _proxies.WebDavAuth.LoginAsync(data.ToWebDavAuthLogin(GetClientIP()));

            if (result.Result == WebDavAuthResultCode.Ok)
            {
                // The cookie is issued before the feed work. A failure while caching the feed is
                // only logged at Information level and never undoes the sign-in.
                await SignInAsync(result);
                try
                {
                    var hasRemoteAppsQuota = await _remoteAppsQuota.HasRemoteAppsQuotaAsync(result.OrgItemId);
                    if (hasRemoteAppsQuota)
                    {
                        // This is the only place the plaintext password is used after the server
                        // check. Non-external users need it for Negotiate authentication against
                        // the feed.
                        await GetFormsAuthCookieForFeed(result.AccountId, data.Login, data.Password, data.IsExternal);
                    }
                }
                catch (Exception ex)
                {
                    await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Information, AuditLogSource.WebDAVPortal, "RdsFeedCookieCache", data.Login,
                        $"Failed to cache RDS feed cookie: {ex.Message}");
                }
            }

            // Every result code, including failures, is mapped and returned. Only Ok leads to a
            // sign-in.
            return result.ToAuthResultUi();
        }

        private async Task SignInAsync(WebDavAuthResult result)
        {
            // `CurrentUserInfo` and the association callback read back the AccountId claim. The
            // other actions read the Name and Email claims.
            var claims = new List<Claim>
            {
                new(ClaimTypes.Name, result.UserName),
                new("AccountId", result.AccountId.ToString()),
                new("OrgItemId", result.OrgItemId.ToString())
            };

            if (!string.IsNullOrEmpty(result.Email))
            {
                claims.Add(new Claim(ClaimTypes.Email, result.Email));
            }

            if (!string.IsNullOrEmpty(result.DisplayName))
            {
                claims.Add(new Claim("DisplayName", result.DisplayName));
            }

            if (!string.IsNullOrEmpty(result.OrganizationId))
            {
                claims.Add(new Claim("OrganizationId", result.OrganizationId));
            }

            // Resolve ConnectWise identity for customer-portal (tenant user) logins.
            // The resolved CW contact drives ticket visibility; a claims failure must never block sign-in.
            if (result.OrgItemId > 0 && !string.IsNullOrEmpty(result.Email))
            {
                try
                {
                    // Only runs for accounts that belong to an organization and have an email, as
                    // the condition above requires.
                    var company = await _proxies.ConnectWise.GetCustomerCompanyForOrgAsync(result.OrgItemId);
                    if (company == null || string.IsNullOrEmpty(company.Identifier))
                    {
                        await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Information, AuditLogSource.WebDAVPortal, "CwIdentityResolve", result.UserName,
                            $"No ConnectWise company resolved for org={result.OrgItemId}. Tickets will be hidden for this user.");
                    }
                    else
                    {
                        // The portal login may differ from the contact's email — match either.
                        var candidateEmails = new[] { result.Email, result.UserName };
                        // Both the email and the login name are sent as candidates. `contactId is
                        // > 0` is false for both null and zero.
                        var contactId = await _proxies.ConnectWise.FindCustomerContactIdByEmailsAsync(company.Identifier, candidateEmails);
                        if (contactId is > 0)
                        {
                            // The three claims are added only together, and only when both the
                            // company and the contact resolved.
                            claims.Add(new Claim("CwCompanyId", company.CompanyId.ToString()));
                            claims.Add(new Claim("CwContactId", contactId.Value.ToString()));
                            claims.Add(new Claim("CwCompanyIdentifier", company.Identifier));
                        }
                        else
                        {
                            // Blank candidates are left out of the message, so a null user name
                            // gives just the email instead of a dangling "or".
                            await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Information, AuditLogSource.WebDAVPortal, "CwIdentityResolve", result.UserName,
                                $"No ConnectWise contact in company '{company.Identifier}' matches {string.Join(" or ", candidateEmails.Where(e => !string.IsNullOrWhiteSpace(e)))}. " +
                                $"Tickets will be hidden for this user.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged only. The user is signed in without these claims.
                    await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Information, AuditLogSource.WebDAVPortal, "CwIdentityResolve", result.UserName,
                        $"Failed to resolve ConnectWise identity for org={result.OrgItemId}: {ex.Message}");
                }
            }

            // Giving the identity an authentication type is what makes `IsAuthenticated` true for
            // later requests.
            var claimsIdentity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);

            // Default properties leave `IsPersistent` false, so the browser keeps the cookie only
            // for its session.
            var authProperties = new AuthenticationProperties();

            await HttpContext.SignInAsync(
                CookieAuthenticationDefaults.AuthenticationScheme,
                new ClaimsPrincipal(claimsIdentity),
                authProperties);
        }

        [HttpPost]
        public Task<bool> IsPasswordCompromised(string password, int breachTolerance)
        {
            // Pure pass-through. The breach tolerance is interpreted by the server.
            return _proxies.Auth.IsPasswordCompromisedAsync(password, breachTolerance);
        }

        [HttpPost]
        public async Task<PasswordPolicy> GetPasswordPolicy(string userName, string code)
        {
            // No recaptcha value is ever sent from here. The caller's IP is included.
            var authResult = await _proxies.WebDavAuth.GetPasswordPolicyAsync(userName, code, recaptcha: null, ip: GetClientIP());
            return authResult.Result.ToPasswordPolicy();
        }

        [HttpPost, Authorize]
        public async Task<PasswordPolicy> GetPasswordPolicyForCurrentUser()
        {
            // The email claim is preferred, and the login name is used only when no email was
            // recorded at sign-in.
            var userName = User.FindFirst(ClaimTypes.Email)?.Value ?? User.Identity?.Name;

            if (string.IsNullOrEmpty(userName))
            {
                throw new UnauthorizedAccessException();
            }

            // Despite the variable name, this is the user's organization item id. Both null and 0
            // count as not found.
            var accountId = await _proxies.Organizations.GetUserOrgItemIdAsync(userName);

            if (accountId == null || accountId == 0)
            {
                throw new UnauthorizedAccessException();
            }

            var policy = await _proxies.WebDavAuth.GetPasswordPolicyForAuthenticatedUserAsync(accountId.Value);
            return policy.ToPasswordPolicy();
        }

        [HttpPost]
        public async Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha)
        {
            // Like the other reset calls, the caller's IP is added to the request.
            var result = await _proxies.WebDavAuth.ReissuePasswordRestoreCodeAsync(userName, code, recaptcha, GetClientIP());
            return result.ToUi();
        }

        [HttpPost]
        public async Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha)
        {
            var result = await _proxies.WebDavAuth.RestorePasswordAsync(userName, code, password, recaptcha, GetClientIP());
            return result.ToUi();
        }

        [HttpPost]
        public async Task<AuthResultBaseUi<SendRestoreCodeResultUi>> SendPasswordRestoreCode(string userName, string type, string recaptcha)
        {
            var clientIp = GetClientIP();
            var rateLimitKey = $"PasswordResetOTP_{clientIp}_{userName?.ToLowerInvariant()}_{type}";

            // Block re-clicks within 1 minute
            if (_memoryCache.TryGetValue(rateLimitKey, out _))
            {
                return new AuthResultBaseUi<SendRestoreCodeResultUi> { Result = SendRestoreCodeResultUi.AlreadySent };
            }

            // The key is set before the remote send, so a second click while the send is running
            // also gets AlreadySent.
            _memoryCache.Set(rateLimitKey, DateTime.UtcNow, TimeSpan.FromMinutes(1));

            var result = await _proxies.WebDavAuth.SendPasswordRestoreCodeAsync(userName,
                Enum.Parse<UserPasswordRestoreType>(type), recaptcha, clientIp);

            // If the send failed (CAPTCHA required / provider locked) — remove the entry so the user may retry
            if (result.IsRecaptchaRequired || result.IsLocked)
            {
                // The throttle is lifted only in these two cases, so a send that succeeded still
                // blocks repeats for the full minute.
                _memoryCache.Remove(rateLimitKey);
            }

            // Result is Ok whenever no exception occurred. The captcha and lock flags tell the
            // client whether the code was really sent.
            return new AuthResultBaseUi<SendRestoreCodeResultUi>
            {
                IsRecaptchaRequired = result.IsRecaptchaRequired,
                IsLocked = result.IsLocked,
                Result = SendRestoreCodeResultUi.Ok
            };
        }

        [HttpPost]
        public async Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha)
        {
            var result = await _proxies.WebDavAuth.GetPasswordRestoreTypesAsync(userName, recaptcha, ip: GetClientIP());
            // A null list from the server becomes an empty array. Each item shows its address when
            // present, otherwise the localized name of its type.
            return new AuthResultBaseUi<DropDownItem[]>
            {
                IsRecaptchaRequired = result.IsRecaptchaRequired,
                Result = result.Result?.Select(item => new DropDownItem
                {
                    Value = item.Type.ToString(),
                    Text = item.Address ?? LocalizationHelper.Localize(item.Type, null)
                }).ToArray() ?? []
            };
        }

        /// <summary>
        /// Resolve the reset-password link token to the account's user name. Returns <c>null</c>
        /// when the token is not a valid GUID.
        /// </summary>
        [HttpPost]
        public async Task<string> GetPasswordResetTokenUserName(string token)
        {
            if (!Guid.TryParse(token, out var resetToken))
                return null;

            // A well-formed GUID that matches no token still goes to the server, and the server
            // decides the result.
            return await _proxies.Organizations.GetPasswordResetTokenUserNameAsync(resetToken);
        }

        private async Task GetFormsAuthCookieForFeed(int accountId, string login, string password, bool isExternal)
        {
            // Both keys are derived from the login, so each user's feed URL and feed content are
            // cached separately.
            var cacheKeyUrl = _feedAppsConstants.AppsUrlCacheByLogin(login);
            var cacheKeyCookie = _feedAppsConstants.AppsCookieCacheByLogin(login);
            // The feed URL is resolved from the login through the DNS resolver. An empty URL means
            // no feed, and nothing is cached.
            var connectionUrl = RemoteAppHelper.GetAppsFeedUrlForUser(_externalDnsResolver, login);

            if (string.IsNullOrEmpty(connectionUrl))
                return;

            // The URL is cached before the fetch. The catch below clears it again if the fetch
            // fails.
            _memoryCache.Set(cacheKeyUrl, connectionUrl);

            string content = null;

            try
            {
                if (isExternal)
                {
                    // External users go through the web FeedLogin endpoint
                    var feedLoginToken = Guid.NewGuid().ToString();
                    var tokenHash = ComputeSha1Base64(feedLoginToken);
                    _organizationController.SetExchangeAccountsRdsToken(accountId, tokenHash);

                    var feedUri = new Uri(connectionUrl);
                    // Only the scheme and host:port of the feed URL are kept, and a fixed
                    // feed-login path is appended. The login is escaped, while the GUID text needs
                    // no escaping.
                    var feedLoginUrl = new Uri(new Uri(feedUri.Scheme + "://" + feedUri.Authority),
                        "RDWeb/TalleRexFeedLogin/WebDavWebFeedLogin.aspx?login=" + Uri.EscapeDataString(login) + "&token=" + feedLoginToken).ToString();

                    using var handler = HttpRequestHelper.DebugIgnoreCert(new HttpClientHandler());
                    using var httpClient = new HttpClient(handler);
                    var response = await httpClient.GetAsync(feedLoginUrl);
                    // A non-2xx status throws here. The catch then removes both cached entries.
                    response.EnsureSuccessStatusCode();
                    content = await response.Content.ReadAsStringAsync();
                }
                else
                {
                    // Negotiate auth with the user's credentials
                    var credentials = new NetworkCredential(login, password);
                    // The credentials are registered only for this URL prefix and the Negotiate
                    // scheme. The handler offers them only when the feed server challenges with
                    // Negotiate.
                    var cache = new CredentialCache { { new Uri(connectionUrl), "Negotiate", credentials } };
                    using var handler = HttpRequestHelper.DebugIgnoreCert(new HttpClientHandler
                    {
                        Credentials = cache,
                        AllowAutoRedirect = true
                    });
                    using var httpClient = new HttpClient(handler);
                    var response = await httpClient.GetAsync(connectionUrl);

                    response.EnsureSuccessStatusCode();
                    content = await response.Content.ReadAsStringAsync();
                }
                // The cached value is the response body, not any response header, stored under the
                // cookie key.
                _memoryCache.Set(cacheKeyCookie, content);
            }
            catch (Exception ex)
            {
                // Clears the per-login entries and the global entries, so no half-populated feed
                // cache survives a failure.
                ClearFeedAppsCache(login);
                await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAVPortal, "RdsIconsCreate", login,
                    "Can't create RDS icons, url: " + connectionUrl + ", error: " + ex.Message);
            }
        }

        /// <summary>
        /// SHA-1 always yields 20 bytes, so the Base64 result is always 28 characters.
        /// </summary>
        private static string ComputeSha1Base64(string input)
        {
            var inputBytes = Encoding.UTF8.GetBytes(input);
            using var sha1 = System.Security.Cryptography.SHA1.Create();
            var hash = sha1.ComputeHash(inputBytes);
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// With a null login, only the two global entries are removed.
        /// </summary>
        private void ClearFeedAppsCache(string login = null)
        {
            // Clear per-user entries when login is known
            if (login != null)
            {
                _memoryCache.Remove(_feedAppsConstants.AppsUrlCacheByLogin(login));
                _memoryCache.Remove(_feedAppsConstants.AppsCookieCacheByLogin(login));
            }

            // Also clear global entries
            _memoryCache.Remove(_feedAppsConstants.AppsUrlCache);
            _memoryCache.Remove(_feedAppsConstants.AppsCookieCache);
        }

        /// <summary>
        /// Completes device-level authentication by validating the provided session ID.
        /// </summary>
        [HttpPost, Authorize]
        public async Task<bool> CompleteDeviceAuth(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId)) return false;

            var session = _deviceAuthStore.GetSession(sessionId);
            // Rejects unknown sessions and any session whose status is not "pending", including
            // ones already completed or failed.
            if (session == null || session.Status != "pending") return false;

            var userName = User.FindFirst(ClaimTypes.Email)?.Value ?? User.Identity?.Name;
            if (string.IsNullOrEmpty(userName)) return false;

            Log.WriteInfo($"CompleteDeviceAuth: sessionId={sessionId}, user={userName}");

            // Resolve org and device
            var accountId = await _proxies.Organizations.GetUserOrgItemIdAsync(userName);
            int orgItemId;

            if (accountId is > 0)
            {
                // A user tied to something that is not an organization fails the session outright.
                // The device's own registration is not used as a fallback.
                var isOrganization = await OrganizationItemGuard.IsOrganizationAsync(
                    _proxies,
                    accountId.Value,
                    nameof(CompleteDeviceAuth),
                    session.DeviceGuid);
                if (!isOrganization)
                {
                    _deviceAuthStore.FailSession(sessionId, "Device not registered.");
                    return false;
                }

                orgItemId = accountId.Value;
                // Makes sure the device belongs to the user's organization before the token is
                // issued.
                await _proxies.WindowsAgent.EnsureDeviceForOrgAsync(session.DeviceGuid, orgItemId);
            }
            else
            {
                // Without an organization for the user, the organization the device is registered
                // to is used. A null lookup and a failed organization check both end at 0.
                orgItemId = await _proxies.WindowsAgent.GetDeviceOrgItemIdAsync(session.DeviceGuid) ?? 0;
                if (orgItemId > 0 &&
                    !await OrganizationItemGuard.IsOrganizationAsync(
                        _proxies,
                        orgItemId,
                        nameof(CompleteDeviceAuth),
                        session.DeviceGuid))
                {
                    orgItemId = 0;
                }
            }

            // Both branches funnel into this check, so each failure marks the session failed with
            // the same message.
            if (orgItemId == 0)
            {
                _deviceAuthStore.FailSession(sessionId, "Device not registered.");
                return false;
            }

            // The Jti claim is a new GUID per token, so no two issued tokens share an identifier.
            var claims = new List<Claim>
            {
                new(ClaimTypes.Name, userName),
                new("DeviceGuid", session.DeviceGuid.ToString()),
                new(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString()),
                new("DeviceType", DeviceType.Agent.ToString()),
                new("OrgItemId", orgItemId.ToString()),
                new(ClaimTypes.Role, "AgentUser")
            };

            // The configured secret is UTF-8 encoded into an HMAC-SHA256 key. A missing secret
            // makes `Encoding.GetBytes` throw `ArgumentNullException`.
            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));
            // The lifetime is in minutes and defaults to 30 only when the setting is absent. A
            // value of 60 gives an expiry one hour from now.
            var authLifetime = _configuration["JWT:Lifetime"]?.ToInt32() ?? 30;
            var jwtToken = new JwtSecurityToken(
                issuer: _configuration["JWT:ValidIssuer"],
                audience: _configuration["JWT:ValidAudience"],
                expires: DateTime.UtcNow.AddMinutes(authLifetime),
                claims: claims,
                signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256)
            );
            // Expiration is taken from the token's own ValidTo, so it matches the signed exp
            // claim.
            var tokenResult = new JwtCynedexToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(jwtToken),
                Expiration = jwtToken.ValidTo,
                ValidFrom = DateTime.UtcNow
            };

            // Also generate a refresh token for the device.
            try
            {
                // The refresh token is optional. On failure or a non-successful code, the session
                // still completes with just the access token.
                var refreshResult = _esAuth.GenerateRefreshTokenForUser(userName);
                if (refreshResult.Result == JwtAuthResultCode.Successful)
                {
                    tokenResult.RefreshToken = refreshResult.RefreshToken;
                    tokenResult.RefreshTokenExpiration = refreshResult.RefreshTokenExpires;
                }
            }
            catch (Exception ex)
            {
                Log.WriteWarning($"Failed to generate refresh token for device auth: {ex.Message}");
            }

            // Stores the tokens on the session under the user's name. Whoever polls the session
            // can then collect them.
            _deviceAuthStore.CompleteSession(sessionId, userName, tokenResult);
            return true;
        }
    }
}
