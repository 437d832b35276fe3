using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Client.ApiProxies
{
    /// <summary>
    /// Implements IAuthController, so callers can use it wherever the controller interface is
    /// expected and each call goes over the wire instead of running in-process.
    /// </summary>
    public class AuthProxy : ProxyBase<IAuthController>, IAuthController
    {
        /// <summary>
        /// Only passes the HTTP client factory and navigation manager to ProxyBase; the empty body
        /// means the proxy adds no setup of its own.
        /// </summary>
        public AuthProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {


        }

        /// <summary>
        /// The anonymous object takes its property names from the parameter names, so renaming a
        /// parameter here also renames the property the request body carries. A null userId is sent
        /// as it is.
        /// </summary>
        public async Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType, int? userId)
        => await Post<string>("Auth/GetExternalLoginChallengeUrl", new { externalLoginType, callbackUrl, callbackType, userId });

        /// <summary>
        /// Same route and body as the shorter overload. The token and timeout are nullable and go
        /// to Post unchanged, so the base helper decides what null means for each.
        /// </summary>
        public async Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType, int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Auth/GetExternalLoginChallengeUrl", new { externalLoginType, callbackUrl, callbackType, userId }, cancellationToken, timeout);

        /// <summary>
        /// The empty anonymous object still gives Post a body; the route alone picks the operation.
        /// </summary>
        public async Task<AuthUser> CurrentUserInfo()
        => await Post<AuthUser>("Auth/CurrentUserInfo", new { });

        public async Task<AuthUser> CurrentUserInfo(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuthUser>("Auth/CurrentUserInfo", new { }, cancellationToken, timeout);

        public async Task<bool> IsMicrosoftAuthenticated()
        => await Post<bool>("Auth/IsMicrosoftAuthenticated", new { });

        public async Task<bool> IsMicrosoftAuthenticated(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Auth/IsMicrosoftAuthenticated", new { }, cancellationToken, timeout);

        /// <summary>
        /// The login DTO is sent as the whole body rather than wrapped in an anonymous object; the
        /// parentheses around data have no effect.
        /// </summary>
        public async Task<AuthResultUi> Login(AuthLoginUi data)
        => await Post<AuthResultUi>("Auth/Login", (data));

        public async Task<AuthResultUi> Login(AuthLoginUi data, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuthResultUi>("Auth/Login", (data), cancellationToken, timeout);

        /// <summary>
        /// Uses the non-generic Post, so no response value is read back to the caller.
        /// </summary>
        public async Task Logout()
        => await Post("Auth/Logout", new { });

        public async Task Logout(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Auth/Logout", new { }, cancellationToken, timeout);



        /// <summary>
        /// Like CurrentUserInfo, the branding policy is requested with an empty body.
        /// </summary>
        public async Task<BrandingPolicy> GetBrandingPolicy()
        => await Post<BrandingPolicy>("Auth/GetBrandingPolicy", new { });

        public async Task<BrandingPolicy> GetBrandingPolicy(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<BrandingPolicy>("Auth/GetBrandingPolicy", new { }, cancellationToken, timeout);

        /// <summary>
        /// The only call in this class that uses PostNullable instead of Post.
        /// </summary>
        public async Task<string> GetRecaptchaPublicKey()
        => await PostNullable<string>("Auth/GetRecaptchaPublicKey", new { });

        public async Task<string> GetRecaptchaPublicKey(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<string>("Auth/GetRecaptchaPublicKey", new { }, cancellationToken, timeout);

        /// <summary>
        /// The user name goes as a bare string body, not as a named property, so the receiving side
        /// has to read the body as a plain value.
        /// </summary>
        public async Task<bool> IsCaptchaRequired(string username)
        => await Post<bool>("Auth/IsCaptchaRequired", (username));

        public async Task<bool> IsCaptchaRequired(string username, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Auth/IsCaptchaRequired", (username), cancellationToken, timeout);

        /// <summary>
        /// The enum value is sent as the whole body, the same way IsCaptchaRequired sends its
        /// string.
        /// </summary>
        public async Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType)
        => await Post<bool>("Auth/IsExternalLoginEnabled", (externalLoginType));

        public async Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Auth/IsExternalLoginEnabled", (externalLoginType), cancellationToken, timeout);

        /// <summary>
        /// The result comes back wrapped in AuthResultBaseUi, with the restore types as dropdown
        /// items.
        /// </summary>
        public async Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha)
        => await Post<AuthResultBaseUi<DropDownItem[]>>("Auth/GetPasswordRestoreTypes", new { userName, recaptcha });

        public async Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuthResultBaseUi<DropDownItem[]>>("Auth/GetPasswordRestoreTypes", new { userName, recaptcha }, cancellationToken, timeout);

        /// <summary>
        /// The type argument is a string, so the value passed here is whatever the caller took from
        /// the types returned by GetPasswordRestoreTypes.
        /// </summary>
        public async Task<AuthResultBaseUi<bool>> SendPasswordRestoreCode(string userName, string type, string recaptcha)
        => await Post<AuthResultBaseUi<bool>>("Auth/SendPasswordRestoreCode", new { userName, type, recaptcha });

        public async Task<AuthResultBaseUi<bool>> SendPasswordRestoreCode(string userName, string type, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuthResultBaseUi<bool>>("Auth/SendPasswordRestoreCode", new { userName, type, recaptcha }, cancellationToken, timeout);

        /// <summary>
        /// Every password-restore call carries a recaptcha value next to the user name.
        /// </summary>
        public async Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha)
        => await Post<AuthResultBaseUi<ReissueRestoreCodeResultUi>>("Auth/ReissuePasswordRestoreCode", new { userName, code, recaptcha });

        public async Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuthResultBaseUi<ReissueRestoreCodeResultUi>>("Auth/ReissuePasswordRestoreCode", new { userName, code, recaptcha }, cancellationToken, timeout);

        /// <summary>
        /// Sends the new password in the same anonymous object as the code, user name and recaptcha
        /// value.
        /// </summary>
        public async Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha)
        => await Post<AuthResultBaseUi<RestorePasswordResultCodeUi>>("Auth/RestorePassword", new { userName, code, password, recaptcha });

        public async Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AuthResultBaseUi<RestorePasswordResultCodeUi>>("Auth/RestorePassword", new { userName, code, password, recaptcha }, cancellationToken, timeout);

        /// <summary>
        /// Looks the policy up by user name and code; the next method uses a separate route keyed
        /// by password and an external-login flag.
        /// </summary>
        public async Task<PasswordPolicy> GetPasswordPolicy(string userName, string code)
        => await Post<PasswordPolicy>("Auth/GetPasswordPolicy", new { userName, code });

        public async Task<PasswordPolicy> GetPasswordPolicy(string userName, string code, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<PasswordPolicy>("Auth/GetPasswordPolicy", new { userName, code }, cancellationToken, timeout);

        public async Task<PasswordPolicy> GetPasswordPolicyByPassword(string userName, string password, bool isExternalLogin)
        => await Post<PasswordPolicy>("Auth/GetPasswordPolicyByPassword", new { userName, password, isExternalLogin });

        public async Task<PasswordPolicy> GetPasswordPolicyByPassword(string userName, string password, bool isExternalLogin, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<PasswordPolicy>("Auth/GetPasswordPolicyByPassword", new { userName, password, isExternalLogin }, cancellationToken, timeout);

        /// <summary>
        /// The breach tolerance is passed through untouched; any meaning of its value is decided by
        /// the receiving controller.
        /// </summary>
        public async Task<bool> IsPasswordCompromised(string password, int breachTolerance)
        => await Post<bool>("Auth/IsPasswordCompromised", new { password, breachTolerance });

        public async Task<bool> IsPasswordCompromised(string password, int breachTolerance, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Auth/IsPasswordCompromised", new { password, breachTolerance }, cancellationToken, timeout);

        /// <summary>
        /// A null refId is sent as it is, so callers can log without a related record.
        /// </summary>
        public async Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, string message, int? refId)
        => await Post("Auth/WriteAuditLog", new { severity, taskName, message, refId });

        public async Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, string message, int? refId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Auth/WriteAuditLog", new { severity, taskName, message, refId }, cancellationToken, timeout);

        /// <summary>
        /// The cookie key is sent as a bare string body.
        /// </summary>
        public async Task DeleteCookie(string key)
        => await Post("Auth/DeleteCookie", (key));

        public async Task DeleteCookie(string key, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Auth/DeleteCookie", (key), cancellationToken, timeout);

        /// <summary>
        /// Uses the non-generic Post, so the caller gets only completion and no result value.
        /// </summary>
        public async Task AutoLogin(string login, string password)
        => await Post("Auth/AutoLogin", new { login, password });

        public async Task AutoLogin(string login, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Auth/AutoLogin", new { login, password }, cancellationToken, timeout);
    }
}
