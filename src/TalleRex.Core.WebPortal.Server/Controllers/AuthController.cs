/*
 * Handles the portal's sign-in side: password login and auto-login, external login through a
 * challenge and callback round trip kept in session state, password restore, captcha and
 * password-policy queries, branding images and current-user info. Most endpoints forward to the
 * Auth, Users or System proxies from _proxies and map results to UI types through WebMapper. A
 * successful login becomes a cookie principal whose claims, including a gzip-compressed
 * permissions map, are read back by CurrentUserInfo. GetExternalLoginChallengeUrl must run before
 * ExternalLoginCallback so the session keys it writes are present, and the callback branches
 * remove them once they finish. Branding images are cached for an hour per signed-in user, and
 * license info per user name.
 */
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Auth;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.Licensing;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
public class AuthController : ControllerBaseExt, IAuthController
{
    private readonly IProxyProvider _proxies;
    private readonly ICurrentUserTokenVault _passwordVault;
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly PeerRoleService _peerRoleService;
    private readonly CacheService _cacheService;

    /// <summary>
    /// Session keys written by GetExternalLoginChallengeUrl and read by ExternalLoginCallback,
    /// which arrives in a separate request. All five are removed together by
    /// CleanupExternalLoginSessionValues.
    /// </summary>
    private const string SessionExternalLoginTypeKey = "externalLoginType";
    private const string SessionExternalLoginCallbackUrlKey = "externalLoginCallbackUrl";
    private const string SessionExternalLoginCallbackTypeKey = "externalLoginCallbackType";
    private const string SessionExternalLoginCallbackUserIdKey = "externalLoginCallbackUserId";
    private const string SessionExternalLoginRetryCountKey = "externalLoginRetryCount";
    /// <summary>
    /// Caps how many RedirectionRequest answers ExternalLoginCallbackAuthorization follows in one
    /// login attempt. The counter starts at 0, so at most two redirects happen before the attempt
    /// fails.
    /// </summary>
    private const int MaxExternalLoginRetries = 2;

    public AuthController(IProxyProvider proxies, ICurrentUserTokenVault passwordVault, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService, CacheService cacheService) : base(proxies, authorizedUser)
    {
        _proxies = proxies;
        _passwordVault = passwordVault;
        _authorizedUser = authorizedUser;
        _peerRoleService = peerRoleService;
        _cacheService = cacheService;
    }

    [HttpGet]
    public async Task<FileResult> Favicon()
    {
        // Cached for one hour under a key that includes the user name when signed in, because the
        // branding policy differs per user. A favicon that is missing or not a base64 data URL
        // yields null.
        return await _cacheService.GetOrCreateAbsolute(BrandingCacheKey(nameof(Favicon)), TimeSpan.FromHours(1), async () =>
        {
            var trandingPolicy = await GetBrandingPolicy();
            // The value is expected to be a data URL such as "data:image/png;base64,AAAA".
            // Splitting on the comma gives the header and the payload.
            string[] parts = trandingPolicy?.FaviconUrl?.Split(",");

            // check if parts.Length of is 2
            if (parts != null && parts.Length == 2 && parts[0].EndsWith("base64"))
            {
                // convert base64 string to byte[]
                byte[] bytes = Convert.FromBase64String(parts[1]);

                // get content type from base64 string
                string contentType = parts[0].Split(';').First().Split(':').Last().Trim();

                // return file content
                return new FileContentResult(bytes, contentType);
            }

            return null;
        });
    }

    [HttpGet]
    public async Task<FileResult> AppleTouchIcon()
    {
        return await _cacheService.GetOrCreateAbsolute(BrandingCacheKey(nameof(AppleTouchIcon)), TimeSpan.FromHours(1), async () =>
        {
            var brandingPolicy = await GetBrandingPolicy();
            return BuildImageFileResult(brandingPolicy?.AppleTouchIcon);
        });
    }

    [HttpGet]
    public async Task<FileResult> FocusImage(FocusImageType type = FocusImageType.Default)
    {
        // The image type is part of the cache key, so the default and reset-password images are
        // cached separately.
        return await _cacheService.GetOrCreateAbsolute(BrandingCacheKey($"FocusImage:{type}"), TimeSpan.FromHours(1), async () =>
        {
            var brandingPolicy = await GetBrandingPolicy();
            // A missing policy or an unrecognised FocusImageType gives a null data URL, which
            // BuildImageFileResult turns into a null result.
            var dataUrl = brandingPolicy == null ? null : type switch
            {
                FocusImageType.Default => brandingPolicy.FocusImage,
                FocusImageType.ResetPassword => brandingPolicy.FocusImageResetPassword,
                _ => null
            };

            return BuildImageFileResult(dataUrl);
        });
    }

    /// <summary>
    /// Parses the same base64 data URL layout as Favicon. It returns null for an empty value, a
    /// value that does not split into exactly two comma-separated parts, or a header not ending in
    /// "base64". A malformed payload makes Convert.FromBase64String throw FormatException.
    /// </summary>
    private static FileContentResult BuildImageFileResult(string dataUrl)
    {
        if (string.IsNullOrEmpty(dataUrl))
        {
            return null;
        }

        string[] parts = dataUrl.Split(",");
        if (parts.Length != 2 || !parts[0].EndsWith("base64"))
        {
            return null;
        }

        byte[] bytes = Convert.FromBase64String(parts[1]);
        string contentType = parts[0].Split(';').First().Split(':').Last().Trim();
        return new FileContentResult(bytes, contentType);
    }

    [HttpPost]
    public async Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType)
    {
        var response = await _proxies.Auth.IsExternalLoginEnabledAsync(TalleRex.EnterpriseServer.Base.ExternalLogin.ExternalLoginDest.WebPortal,
                                                                           WebMapper.ToExternalLoginType(externalLoginType));

        return response;
    }

    [HttpPost]
    public async Task<BrandingViewModeUi> GetDefaultViewMode()
    {
        var response = await _proxies.Auth.GetBrandingPolicyAsync();

        UserSettings settings = response;

        // With no view-mode setting stored, null is returned and no view mode is built.
        if (string.IsNullOrEmpty(settings[UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW]))
        {
            return null;
        }

        var viewMode = WebMapper.ToBrandingViewModeUi(settings);
        // Packs the view mode into a version number by concatenating digits. For example, IsVw
        // true, Theme 2, Skin 0 and FontSize 1 give "11201", which parses to 11201. IsVw null
        // counts as 1, because only an explicit false gives 0.
        viewMode.Version = int.Parse($"1{(viewMode.IsVw != false ? 1 : 0)}{(int)viewMode.Theme}{(int)viewMode.Skin}{(int)viewMode.FontSize}");

        return viewMode;
    }

    [HttpPost]
    public async Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType, int? userId)
    {
        // These session values carry the login type, return URL and callback mode across the
        // provider round trip to ExternalLoginCallback. Clearing the retry count starts every new
        // attempt at zero.
        HttpContext.Session.SetInt32(SessionExternalLoginTypeKey, (int)externalLoginType);
        HttpContext.Session.SetString(SessionExternalLoginCallbackUrlKey, callbackUrl);
        HttpContext.Session.SetInt32(SessionExternalLoginCallbackTypeKey, (int)callbackType);
        HttpContext.Session.Remove(SessionExternalLoginRetryCountKey);

        // The user id is stored only when one is given. The UserAssociation callback branch reads
        // it back.
        if (userId != null)
        {
            HttpContext.Session.SetInt32(SessionExternalLoginCallbackUserIdKey, userId.Value);
        }

        // For a sign-in attempt, the current cookie identity is signed out first, so the external
        // result replaces the previous session.
        if (callbackType == ExternalLoginCallbackTypeUi.Autorization)
        {
            await HttpContext.SignOutAsync("Cookies");
        }

        var url = await _proxies.Auth.GetExternalLoginChallengeUrlAsync(TalleRex.EnterpriseServer.Base.ExternalLogin.ExternalLoginDest.WebPortal,
                                                                           WebMapper.ToExternalLoginType(externalLoginType));

        return url;
    }

    [HttpGet]
    public async Task ExternalLoginCallback()
    {
        // The return URL comes from the session, not from the query. A missing URL, or one that
        // fails IsPortalUrl, sends the browser to the login page.
        var externalLoginCallbackUrl = HttpContext.Session.GetString(SessionExternalLoginCallbackUrlKey);

        if (string.IsNullOrEmpty(externalLoginCallbackUrl) || !IsPortalUrl(externalLoginCallbackUrl))
        {
            Response.Redirect(UrlInfoAddressHelper.Login);
            return;
        }

        var arguments = HttpUtility.ParseQueryString(Request.QueryString.Value ?? "").ToKeyValueArray();

        // If the session values are missing, the login type falls back to Microsoft and the
        // callback mode falls back to Autorization.
        var currentExternalLoginType = (ExternalLoginTypeUi?)HttpContext.Session.GetInt32(SessionExternalLoginTypeKey) ?? ExternalLoginTypeUi.Microsoft;
        var externalLoginType = WebMapper.ToExternalLoginType(currentExternalLoginType);

        var callbackType = (ExternalLoginCallbackTypeUi?)HttpContext.Session.GetInt32(SessionExternalLoginCallbackTypeKey) ?? ExternalLoginCallbackTypeUi.Autorization;

        if (callbackType == ExternalLoginCallbackTypeUi.UserAssociation)
        {
            // This relies on the user id that GetExternalLoginChallengeUrl stored when it was
            // called with a non-null userId.
            var userId = HttpContext.Session.GetInt32(SessionExternalLoginCallbackUserIdKey).Value;
            await ExternalLoginCallbackUserAssociation(externalLoginType, externalLoginCallbackUrl, userId, arguments);
        }
        else if (callbackType == ExternalLoginCallbackTypeUi.AutorizationWithoutAssociation)
        {
            await ExternalLoginCallbackAuthorizationWithoutAssociation(externalLoginType, externalLoginCallbackUrl, arguments);
        }
        else
        {
            await ExternalLoginCallbackAuthorization(externalLoginType, externalLoginCallbackUrl, arguments);
        }
    }

    private async Task ExternalLoginCallbackAuthorizationWithoutAssociation(ExternalLoginType externalLoginType, string externalLoginCallbackUrl, KeyValue[] args)
    {
        // The server stores the external identity and returns an id for it. That id is placed in a
        // separate 10-minute, non-persistent cookie scheme rather than the main cookie, and
        // IsMicrosoftAuthenticated checks this scheme later.
        var ssoLoginId = await _proxies.Auth.SaveExternalLoginIdentitySessionAsync(
            TalleRex.EnterpriseServer.Base.ExternalLogin.ExternalLoginDest.WebPortal, externalLoginType, args);

        CleanupExternalLoginSessionValues();

        var claimsSso = new List<System.Security.Claims.Claim>
        {
            new(System.Security.Claims.ClaimTypes.NameIdentifier, ssoLoginId)
        };
        var identitySso = new System.Security.Claims.ClaimsIdentity(claimsSso, AuthConsts.MicrosoftExternalLoginCookieScheme);
        var principalSso = new System.Security.Claims.ClaimsPrincipal(identitySso);
        await HttpContext.SignInAsync(AuthConsts.MicrosoftExternalLoginCookieScheme, principalSso, new AuthenticationProperties
        {
            IsPersistent = false,
            ExpiresUtc = DateTimeOffset.UtcNow.AddMinutes(10)
        });

        Response.Redirect(externalLoginCallbackUrl);
        await Task.CompletedTask;
    }

    private async Task ExternalLoginCallbackAuthorization(ExternalLoginType externalLoginType, string externalLoginCallbackUrl, KeyValue[] args)
    {
        ExternalAuthResultUi authResult;

        try
        {
            var result = await _proxies.Auth.ExternalLoginAsync(TalleRex.EnterpriseServer.Base.ExternalLogin.ExternalLoginDest.WebPortal, externalLoginType, args);

            // A RedirectionRequest sends the browser back to the provider. The session values are
            // kept, so the next callback re-enters this method with the incremented counter:
            // counts 0 and 1 redirect, and count 2 logs an audit entry and fails.
            if (result.Result == ExternalAuthResultCode.RedirectionRequest)
            {
                var retryCount = HttpContext.Session.GetInt32(SessionExternalLoginRetryCountKey) ?? 0;
                if (retryCount < MaxExternalLoginRetries)
                {
                    HttpContext.Session.SetInt32(SessionExternalLoginRetryCountKey, retryCount + 1);
                    Response.Redirect(result.RedirectUrl);
                    return;
                }

                await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, "ExternalLogin", null, "External login redirect retry limit reached.");
                authResult = new ExternalAuthResultUi { Result = ExternalAuthResultCodeUi.UnkownError };
            }
            else
            {
                authResult = WebMapper.ToExternalAuthResultUi(result);
            }
        }
        catch (Exception ex)
        {
            await _proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, "ExternalLogin", null, ex.Message);
            authResult = new ExternalAuthResultUi { Result = ExternalAuthResultCodeUi.UnkownError };
        }

        CleanupExternalLoginSessionValues();

        // The result travels to the client as URL-encoded JSON in a cookie that lives 60 seconds,
        // and the page at the return URL reads it. The cookie sign-in itself is not done here.
        var authData = WebUtility.UrlEncode(JsonConvert.SerializeObject(authResult));

        Response.Cookies.Append(AuthConsts.ExternalLoginCookieName, authData, new CookieOptions
        {
            MaxAge = TimeSpan.FromSeconds(60)
        });

        Response.Redirect(externalLoginCallbackUrl);
        await Task.CompletedTask;
    }

    private async Task ExternalLoginCallbackUserAssociation(ExternalLoginType externalLoginType, string externalLoginCallbackUrl, int userId, KeyValue[] args)
    {
        var response = await _proxies.Users.GetExternalLoginIdentityFromMsGraphAsync(TalleRex.EnterpriseServer.Base.ExternalLogin.ExternalLoginDest.WebPortal, externalLoginType, args);

        // If the provider asks for a redirect, the session values are left in place so the next
        // callback lands in this association branch again.
        if (!string.IsNullOrEmpty(response.RedirectUrl))
        {
            Response.Redirect(response.RedirectUrl);
            return;
        }

        await _proxies.Users.AssociateExternalLoginAsync(externalLoginType, userId, response.Identity);
        CleanupExternalLoginSessionValues();

        Response.Redirect(externalLoginCallbackUrl);
    }

    /// <summary>
    /// Accepts a local URL, or an absolute http or https URL whose host matches the request host,
    /// compared ignoring case. The port is not compared.
    /// </summary>
    private bool IsPortalUrl(string url)
    {
        if (Url.IsLocalUrl(url))
        {
            return true;
        }

        return Uri.TryCreate(url, UriKind.Absolute, out var uri)
            && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp)
            && string.Equals(uri.Host, Request.Host.Host, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Removes every external-login session key, including the user id and the retry counter, so a
    /// later callback without a new challenge falls back to the login page.
    /// </summary>
    private void CleanupExternalLoginSessionValues()
    {
        HttpContext.Session.Remove(SessionExternalLoginTypeKey);
        HttpContext.Session.Remove(SessionExternalLoginCallbackUrlKey);
        HttpContext.Session.Remove(SessionExternalLoginCallbackTypeKey);
        HttpContext.Session.Remove(SessionExternalLoginCallbackUserIdKey);
        HttpContext.Session.Remove(SessionExternalLoginRetryCountKey);
    }

    private string GetClientIP() => HttpRequestHelper.GetClientIP(Request);

    [HttpPost]
    public async Task DeleteCookie(string key)
    {
        Response.Cookies.Delete(key);
        await Task.CompletedTask;
    }

    [HttpPost]
    public async Task<AuthResultUi> Login(AuthLoginUi data)
    {
        // A null body, or an empty login or password, is rejected before any proxy call.
        if (data == null || string.IsNullOrEmpty(data.Login) || string.IsNullOrEmpty(data.Password))
        {
            return new AuthResultUi { Result = AuthResultCodeUi.BadParams };
        }

        var authLogin = WebMapper.ToAuthLogin(data);
        // The client IP is attached to the login request, and the same helper supplies it to the
        // captcha and password-restore calls.
        authLogin.Ip = GetClientIP();
        var result = await _proxies.Auth.LoginAsync(authLogin);

        // OldPasswordExpired also signs the user in, so the client can continue to the password
        // change with an authenticated cookie. Other result codes return without a cookie.
        if (result.Result == AuthResultCode.Success || result.Result == AuthResultCode.OldPasswordExpired)
        {
            await SignInAsync(result);
        }

        return WebMapper.ToAuthResultUi(result);
    }

    [HttpPost]
    [EnableCors("AutoLoginPolicy")]
    public async Task AutoLogin([FromForm] string login, [FromForm] string password)
    {
        // Reuses Login, so a success here also creates the auth cookie in this same response.
        var data = new AuthLoginUi { Login = login, Password = password, IsExternal = false };

        var result = await Login(data);
        var authResult = result;

        // The token is removed before the result is written into the 60-second cookie that the
        // login page reads after the redirect.
        authResult.AuthToken = null;
        var authData = WebUtility.UrlEncode(JsonConvert.SerializeObject(authResult));

        Response.Cookies.Append(AuthConsts.AutoLoginCookieName, authData, new CookieOptions
        {
            MaxAge = TimeSpan.FromSeconds(60)
        });

        Response.Redirect(UrlInfoAddressHelper.Login);
    }

    private async Task SignInAsync(AuthResult result)
    {
        // CurrentUserInfo reads these claims back by their type names, so names and formats must
        // stay in step with it. Numbers use the invariant culture to match its parsing.
        var claims = new List<System.Security.Claims.Claim>()
        {
            new (System.Security.Claims.ClaimTypes.Name, result.UserName),
            new ("userid", result.UserId.ToString(CultureInfo.InvariantCulture)),
            new ("effectiveuserid", result.EffectiveUserId.ToString(CultureInfo.InvariantCulture))
        };

        if (!string.IsNullOrEmpty(result.CountryState))
        {
            claims.Add(new("countrystate", result.CountryState));
        }

        if (!string.IsNullOrEmpty(result.Email))
        {
            claims.Add(new(System.Security.Claims.ClaimTypes.Email, result.Email));
        }

        claims.Add(new(System.Security.Claims.ClaimTypes.Role, WebMapper.ToUserRoleUi(result.Role).ToString()));
        claims.Add(new("ispeer", result.IsPeer.ToString(CultureInfo.InvariantCulture)));
        claims.Add(new("peerroleid", result.PeerRoleId.ToString(CultureInfo.InvariantCulture)));
        claims.Add(new("effectivepeerroleid", result.EffectivePeerRoleId.ToString(CultureInfo.InvariantCulture)));
        claims.Add(new("accounttype", result.AccountType.ToString(CultureInfo.InvariantCulture)));
        claims.Add(new("ownerid", result.OwnerId.ToString(CultureInfo.InvariantCulture)));
        // Permissions with the same PageControlName keep only the first entry. The resulting
        // name-to-access map is serialized to JSON, then gzip-compressed and base64-encoded by
        // CompressClaimValue to keep the claim small.
        claims.Add(new("permissions", CompressClaimValue(JsonConvert.SerializeObject(result.Permissions.DistinctBy(x => x.PageControlName).Select(x => new KeyValuePair<string, RoleAccessTypeUi>(x.PageControlName, WebMapper.ToRoleAccessTypeUi(x.AccessType))).ToDictionary(x => x.Key, x => x.Value)))));

        var claimsIdentity = new System.Security.Claims.ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);

        var authProperties = new AuthenticationProperties();

        await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new System.Security.Claims.ClaimsPrincipal(claimsIdentity), authProperties);
        // The token is stored in the vault under the user name only after the cookie sign-in call
        // returns.
        _passwordVault.SetPassword(result.UserName, result.AuthToken);
    }

    private static string CompressClaimValue(string value)
    {
        using var output = new MemoryStream();
        // The gzip stream is disposed before ToArray so its final block is flushed into the
        // buffer.
        using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            gzip.Write(bytes, 0, bytes.Length);
        }
        return Convert.ToBase64String(output.ToArray());
    }

    private static string DecompressClaimValue(string value)
    {
        // Base64 text never contains '{', so a value starting with '{' is treated as uncompressed
        // JSON and returned as is. An empty or null value is also returned unchanged.
        if (string.IsNullOrEmpty(value) || value[0] == '{')
        {
            return value;
        }

        var bytes = Convert.FromBase64String(value);
        using var input = new MemoryStream(bytes);
        using var gzip = new GZipStream(input, CompressionMode.Decompress);
        using var reader = new StreamReader(gzip, Encoding.UTF8);
        return reader.ReadToEnd();
    }

    [HttpPost]
    public async Task<string> GetRecaptchaPublicKey()
    {
        var key = await _proxies.Auth.GetRecaptchaPublicKeyAsync();
        return key;
    }

    [HttpPost]
    public async Task<bool> IsCaptchaRequired(string username)
    {
        var isRequired = await _proxies.Auth.IsCaptchaRequiredAsync(username, GetClientIP());
        return isRequired;
    }

    [Authorize]
    [HttpPost]
    public async Task Logout()
    {
        await HttpContext.SignOutAsync("Cookies");
    }

    [HttpPost]
    public async Task<AuthUser> CurrentUserInfo()
    {
        // When the user is not authenticated, the claim-derived fields are null or false. When
        // authenticated, claims read with First must exist, or it throws. ToDictionary needs every
        // claim type to be unique.
        var result = new AuthUser
        {
            IsAuthenticated = User.Identity?.IsAuthenticated ?? false,
            UserName = User.Identity?.Name,
            CountryState = User.Claims.FirstOrDefault(o => o.Type == "countrystate")?.Value,
            Email = User.Claims.FirstOrDefault(o => o.Type == System.Security.Claims.ClaimTypes.Email)?.Value,
            Claims = User.Claims.ToDictionary(c => c.Type, c => c.Type == "permissions" ? DecompressClaimValue(c.Value) : c.Value),
            Role = (User.Identity?.IsAuthenticated ?? false) ? (UserRoleUi)Enum.Parse(typeof(UserRoleUi), User.Claims.First(o => o.Type == System.Security.Claims.ClaimTypes.Role).Value) : null,
            IsPeer = (User.Identity?.IsAuthenticated ?? false) && bool.Parse(User.Claims.First(x => x.Type == "ispeer").Value),
            PeerRoleId = (User.Identity?.IsAuthenticated ?? false) ? int.Parse(User.Claims.First(x => x.Type == "peerroleid").Value, CultureInfo.InvariantCulture) : null,
            EffectivePeerRoleId = int.TryParse(User.Claims.FirstOrDefault(x => x.Type == "effectivepeerroleid")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var peerRoleId) ? peerRoleId : null,
            AccountType = int.TryParse(User.Claims.FirstOrDefault(x => x.Type == "accounttype")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var accountType) ? accountType : null,
            OwnerId = (User.Identity?.IsAuthenticated ?? false) ? int.Parse(User.Claims.First(x => x.Type == "ownerid").Value, CultureInfo.InvariantCulture) : null,
            Permissions = (User.Identity?.IsAuthenticated ?? false) ? JsonConvert.DeserializeObject<Dictionary<string, RoleAccessTypeUi>>(DecompressClaimValue(User.Claims.First(x => x.Type == "permissions").Value)) : null,
            UserId = (User.Identity?.IsAuthenticated ?? false) ? int.Parse(User.Claims.First(o => o.Type == "userid").Value, CultureInfo.InvariantCulture) : null,
            EffectiveUserId = (User.Identity?.IsAuthenticated ?? false) ? int.Parse(User.Claims.First(o => o.Type == "effectiveuserid").Value, CultureInfo.InvariantCulture) : null,
            License = await GetLicense()
        };
        return await Task.FromResult(result);
    }

    [HttpPost]
    public async Task<bool> IsMicrosoftAuthenticated()
    {
        // Checks the short-lived external-login cookie set by
        // ExternalLoginCallbackAuthorizationWithoutAssociation, not the main auth cookie.
        var result = await HttpContext.AuthenticateAsync(AuthConsts.MicrosoftExternalLoginCookieScheme);
        return result.Succeeded && result.Principal != null;
    }

    /// <summary>
    /// GetBrandingPolicy depends on the signed-in user, so the branding images are cached per user.
    /// </summary>
    private string BrandingCacheKey(string key) => (User.Identity?.IsAuthenticated ?? false) ? $"{key}:{User.Identity.Name}" : key;

    [HttpPost]
    public async Task<BrandingPolicy> GetBrandingPolicy()
    {
        // The global policy always loads first. It is the result for anonymous users and the
        // fallback for per-user values.
        var response = await _proxies.Auth.GetBrandingPolicyAsync();
        UserSettings settings = response;
        var defaultBrandingPolicy = WebMapper.ToBrandingPolicy(settings);

        if (User.Identity?.IsAuthenticated ?? false)
        {
            try
            {
                var response1 = await _proxies.Users.GetCurrentUserBrandingPolicyAsync();
                settings = response1;
                var brandingPolicy = WebMapper.ToBrandingPolicy(settings);

                // Only these five fields fall back to the global policy when the user's value is
                // empty. Other per-user fields are returned as they are.
                brandingPolicy.LogoUrl = string.IsNullOrEmpty(brandingPolicy.LogoUrl) ? defaultBrandingPolicy.LogoUrl : brandingPolicy.LogoUrl;
                brandingPolicy.LogoUrlWebDav = string.IsNullOrEmpty(brandingPolicy.LogoUrlWebDav) ? defaultBrandingPolicy.LogoUrlWebDav : brandingPolicy.LogoUrlWebDav;
                brandingPolicy.FaviconUrl = string.IsNullOrEmpty(brandingPolicy.FaviconUrl) ? defaultBrandingPolicy.FaviconUrl : brandingPolicy.FaviconUrl;
                brandingPolicy.BackgroundImage = string.IsNullOrEmpty(brandingPolicy.BackgroundImage) ? defaultBrandingPolicy.BackgroundImage : brandingPolicy.BackgroundImage;
                brandingPolicy.BackgroundColor = string.IsNullOrEmpty(brandingPolicy.BackgroundColor) ? defaultBrandingPolicy.BackgroundColor : brandingPolicy.BackgroundColor;

                return brandingPolicy;
            }
            catch (Exception ex)
            {
                // An invalid-token failure is detected by finding the exception type name anywhere
                // in the exception text, and it falls back to the global policy. Any other
                // exception is rethrown.
                if (ex.ToString().Contains(typeof(Base.BaseProxy.Base.Models.InvalidTokenException).Name))
                {
                    return defaultBrandingPolicy;
                }
                else
                {
                    throw;
                }
            }

        }

        return defaultBrandingPolicy;
    }

    private static bool IsExpired(LicenseFile license)
    {
        if (license.ExpirationDate != null)
        {
            // The license counts as expired from its expiration date onward, not after it. A
            // license without a date never expires.
            return DateTime.Today >= license.ExpirationDate.Value;
        }

        return false;
    }

    /// <summary>
    /// Returns -1 both for a license with no expiration date and for an expired one. Otherwise it
    /// returns whole days left, for example 5 when the date is five days from today.
    /// </summary>
    private static int GetDaysRemainingBeforeExpiration(LicenseFile license)
    {
        if (!IsExpired(license))
        {
            if (license.ExpirationDate == null)
            {
                return -1; // There is no limit
            }
            else
            {
                return (license.ExpirationDate.Value - DateTime.Today).Days;
            }
        }
        else
        {
            return -1;
        }
    }

    private async Task<LicenseUi> GetLicense()
    {
        try
        {
            // Only an explicit false returns null here. A null Identity continues and is cached
            // under the name "anonymous".
            if (User.Identity?.IsAuthenticated == false)
            {
                return null;
            }
            var userName = User.Identity?.Name ?? "anonymous";
            var cacheKey = "license_info_" + userName;
            // Cached per user name with a one-hour sliding expiration, so repeated calls keep the
            // entry alive.
            var result = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromHours(1), async () =>
            {
                var license = await _proxies.System.GetCurrentSystemLicenseAsync();
                if (license == null)
                {
                    return new LicenseUi { IsExists = false };
                }
                var currentUser = await AuthorizedUser.GetUser();
                string template = await _proxies.System.GetDefaultFreeTemplateAsync();
                // For a licence not on the default free template, two days are added to the
                // expiration date before the checks. A date on the 10th then counts as expired
                // from the 12th.
                if (license.ExpirationDate != null && license.LicenseTemplate != template)
                {
                    license.ExpirationDate = license.ExpirationDate.Value.AddDays(2);
                }
                // Non-admins get only the existence, expiry state and day count. Admins also get
                // the license name and template.
                if (!UserInfoHelper.IsAdmin(currentUser))
                {
                    return new LicenseUi
                    {
                        IsExists = true,
                        IsExpired = IsExpired(license),
                        DaysRemainingBeforeExpiration = GetDaysRemainingBeforeExpiration(license)
                    };
                }
                else
                {
                    return new LicenseUi
                    {
                        Name = license.Name,
                        Template = license.LicenseTemplate,
                        IsExists = true,
                        IsDefaultFreeTemplate = license.LicenseTemplate == template,
                        IsExpired = IsExpired(license),
                        DaysRemainingBeforeExpiration = GetDaysRemainingBeforeExpiration(license)
                    };
                }
            });
            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    [HttpPost]
    public async Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha)
    {
        var response = await _proxies.Auth.GetPasswordRestoreTypesAsync(userName, recaptcha, GetClientIP());
        // Each option's Value is the restore type's enum name, which SendPasswordRestoreCode
        // parses back. A null result list becomes an empty array.
        return new AuthResultBaseUi<DropDownItem[]>
        {
            IsRecaptchaRequired = response.IsRecaptchaRequired,
            Result = response.Result?.Select(item => new DropDownItem { Value = item.Type.ToString(), Text = item.Address }).ToArray() ?? Array.Empty<DropDownItem>()
        };
    }

    [HttpPost]
    public async Task<AuthResultBaseUi<bool>> SendPasswordRestoreCode(string userName, string type, string recaptcha)
    {
        // Enum.Parse throws for a type string that is not a UserPasswordRestoreType name, so the
        // client should send a Value from GetPasswordRestoreTypes.
        var response = await _proxies.Auth.SendPasswordRestoreCodeAsync(userName, Enum.Parse<UserPasswordRestoreType>(type), recaptcha, GetClientIP());
        return WebMapper.ToAuthResultBaseUi(response, x => x);
    }

    [HttpPost]
    public async Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha)
    {
        var response = await _proxies.Auth.ReissuePasswordRestoreCodeAsync(userName, code, recaptcha, GetClientIP());
        return WebMapper.ToAuthResultBaseUi(response, WebMapper.ToReissueRestoreCodeResultUi);
    }

    [HttpPost]
    public async Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha)
    {
        var response = await _proxies.Auth.RestorePasswordAsync(userName, code, password, recaptcha, GetClientIP());
        return WebMapper.ToAuthResultBaseUi(response, WebMapper.ToRestorePasswordResultCodeUi);
    }

    [HttpPost]
    public async Task<PasswordPolicy> GetPasswordPolicy(string userName, string code)
    {
        // No recaptcha is passed for this lookup. Only the user name, the restore code and the
        // client IP go to the proxy.
        var response = await _proxies.Auth.GetPasswordPolicyAsync(userName, code, recaptcha: null, ip: GetClientIP());
        return WebMapper.ToPasswordPolicy(response.Result);
    }

    [HttpPost]
    public async Task<PasswordPolicy> GetPasswordPolicyByPassword(string userName, string password, bool isExternalLogin)
    {
        var response = await _proxies.Auth.GetPasswordPolicyByPasswordAsync(userName, password, isExternalLogin, recaptcha: null, ip: GetClientIP());
        return WebMapper.ToPasswordPolicy(response.Result);
    }

    [HttpPost]
    public async Task<bool> IsPasswordCompromised(string password, int breachTolerance)
    {
        var result = await _proxies.Auth.IsPasswordCompromisedAsync(password, breachTolerance);
        return result;
    }

    [HttpPost]
    [AllowAnonymous]
    [EnableRateLimiting("ClientAuditLog")]
    public async Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, [StringLength(8000)] string message, int? refId)
    {
        var isAuthenticated = User.Identity?.IsAuthenticated ?? false;
        // The reference id is zero-padded to nine digits, for example 42 becomes "000000042". The
        // source is left at the enum's default value.
        await _proxies.Auth.WriteAuditLogAsync(
            ClientAuditLogPolicy.Severity(WebMapper.ToAuditLogSeverity(severity), isAuthenticated),
            default(AuditLogSource),
            taskName.ToString(),
            refId?.ToString("D9"),
            ClientAuditLogPolicy.Message(message, GetClientIP(), isAuthenticated));
    }
}
