/*
 * Implements IAuthController on the client by turning each call into a POST through the inherited
 * ProxyBase helpers, addressed by an "Auth/" route named after the method. Every operation has two
 * overloads: one with only the operation's arguments, and one that also passes an optional
 * cancellation token and timeout unchanged to the same base helper. Arguments are sent either as a
 * single bare value or bundled into an anonymous object, and calls without arguments send an empty
 * anonymous object. No state is kept here; the HTTP client factory and navigation manager go
 * straight to the base class.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Dto.Common;
using Microsoft.AspNetCore.Components;
using System.Net.Http;
using System.Threading;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies
{
    public class AuthProxy : ProxyBase<IAuthController>, IAuthController
    {
        /// <summary>
        /// Both dependencies go to ProxyBase unchanged and the proxy adds no setup of its own, so
        /// whatever the Post helpers need must come from the base constructor.
        /// </summary>
        public AuthProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Passes an empty anonymous object as the payload, the same pattern every argument-free
        /// call in this class uses, instead of passing null.
        /// </summary>
        public async Task<AuthorizedUser> CurrentUserInfo()
        {
            return await Post<AuthorizedUser>("Auth/CurrentUserInfo", new { });
        }

        /// <summary>
        /// The token and timeout are nullable and handed to Post as they are; what a null of either
        /// means is decided by the base helper, not here.
        /// </summary>
        public async Task<AuthorizedUser> CurrentUserInfo(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuthorizedUser>("Auth/CurrentUserInfo", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// The key is passed bare, so the payload is the string itself rather than an object with a
        /// key property.
        /// </summary>
        public async Task DeleteCookie(string key)
        {
            await Post("Auth/DeleteCookie", key);
        }

        public async Task DeleteCookie(string key, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Auth/DeleteCookie", key, cancellationToken, timeout);
        }

        /// <summary>
        /// The generic argument tells Post which type to produce from the response; only this
        /// argument and the route change between most methods in the class.
        /// </summary>
        public async Task<BrandingPolicy> GetBrandingPolicy()
        {
            return await this.Post<BrandingPolicy>("Auth/GetBrandingPolicy", new { });
        }

        public async Task<BrandingPolicy> GetBrandingPolicy(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<BrandingPolicy>("Auth/GetBrandingPolicy", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// The three arguments are bundled into one anonymous object whose property names come from
        /// the parameter names, so renaming a parameter here changes the property names handed to
        /// Post.
        /// </summary>
        public async Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType)
        {
            return await this.Post<string>("Auth/GetExternalLoginChallengeUrl", new { externalLoginType, callbackUrl, callbackType });
        }

        public async Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Auth/GetExternalLoginChallengeUrl", new { externalLoginType, callbackUrl, callbackType }, cancellationToken, timeout);
        }

        /// <summary>
        /// userName and code travel together in one object, whereas the current-user variant below
        /// sends an empty payload and needs no identifying arguments.
        /// </summary>
        public async Task<PasswordPolicy> GetPasswordPolicy(string userName, string code)
        {
            return await this.Post<PasswordPolicy>("Auth/GetPasswordPolicy", new { userName, code });
        }

        public async Task<PasswordPolicy> GetPasswordPolicy(string userName, string code, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PasswordPolicy>("Auth/GetPasswordPolicy", new { userName, code }, cancellationToken, timeout);
        }

        public async Task<PasswordPolicy> GetPasswordPolicyForCurrentUser()
        {
            return await this.Post<PasswordPolicy>("Auth/GetPasswordPolicyForCurrentUser", new { });
        }

        public async Task<PasswordPolicy> GetPasswordPolicyForCurrentUser(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PasswordPolicy>("Auth/GetPasswordPolicyForCurrentUser", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses PostNullable rather than Post, as do GetPasswordResetTokenUserName and
        /// GetChatBeaconScript; these three are the only operations in the class that go through
        /// it.
        /// </summary>
        public async Task<string> GetRecaptchaPublicKey()
        {
            return await this.PostNullable<string>("Auth/GetRecaptchaPublicKey", new { });
        }

        public async Task<string> GetRecaptchaPublicKey(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<string>("Auth/GetRecaptchaPublicKey", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// The username is posted as a bare string, not wrapped, and the bool result is whatever
        /// Post produces for the route.
        /// </summary>
        public async Task<bool> IsCaptchaRequired(string username)
        {
            return await this.Post<bool>("Auth/IsCaptchaRequired", username);
        }

        public async Task<bool> IsCaptchaRequired(string username, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Auth/IsCaptchaRequired", username, cancellationToken, timeout);
        }

        /// <summary>
        /// The enum value is posted on its own; how it is encoded is left entirely to the base
        /// helper.
        /// </summary>
        public async Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType)
        {
            return await this.Post<bool>("Auth/IsExternalLoginEnabled", externalLoginType);
        }

        public async Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Auth/IsExternalLoginEnabled", externalLoginType, cancellationToken, timeout);
        }

        /// <summary>
        /// breachTolerance is sent alongside the password in one object with no range check here,
        /// so any int, including zero or a negative value, reaches the route unchanged.
        /// </summary>
        public async Task<bool> IsPasswordCompromised(string password, int breachTolerance)
        {
            return await this.Post<bool>("Auth/IsPasswordCompromised", new { password, breachTolerance });
        }

        public async Task<bool> IsPasswordCompromised(string password, int breachTolerance, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Auth/IsPasswordCompromised", new { password, breachTolerance }, cancellationToken, timeout);
        }

        /// <summary>
        /// The LoginModel is passed as the whole payload rather than wrapped, so its own members
        /// make up what Post receives.
        /// </summary>
        public async Task<AuthResultUi> Login(LoginModel data)
        {
            return await this.Post<AuthResultUi>("Auth/Login", data);
        }

        public async Task<AuthResultUi> Login(LoginModel data, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuthResultUi>("Auth/Login", data, cancellationToken, timeout);
        }

        /// <summary>
        /// Calls the non-generic Post, so no result is read back; the task completes once the base
        /// helper's request completes or fails.
        /// </summary>
        public async Task Logout()
        {
            await Post("Auth/Logout", new { });
        }

        public async Task Logout(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Auth/Logout", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// The generic argument names the full nested wrapper type, so the base helper must be able
        /// to produce AuthResultBaseUi&lt;ReissueRestoreCodeResultUi&gt; from the response.
        /// </summary>
        public async Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha)
        {
            return await this.Post<AuthResultBaseUi<ReissueRestoreCodeResultUi>>("Auth/ReissuePasswordRestoreCode", new { userName, code, recaptcha });
        }

        public async Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuthResultBaseUi<ReissueRestoreCodeResultUi>>("Auth/ReissuePasswordRestoreCode", new { userName, code, recaptcha }, cancellationToken, timeout);
        }

        /// <summary>
        /// Carries four values in one object; the recaptcha string travels with the new password
        /// and code, so each attempt sends all four together.
        /// </summary>
        public async Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha)
        {
            return await this.Post<AuthResultBaseUi<RestorePasswordResultCodeUi>>("Auth/RestorePassword", new { userName, code, password, recaptcha });
        }

        public async Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuthResultBaseUi<RestorePasswordResultCodeUi>>("Auth/RestorePassword", new { userName, code, password, recaptcha }, cancellationToken, timeout);
        }

        /// <summary>
        /// type is a plain string here, unlike the enum parameters elsewhere, and is sent exactly
        /// as the caller gives it.
        /// </summary>
        public async Task<AuthResultBaseUi<SendRestoreCodeResultUi>> SendPasswordRestoreCode(string userName, string type, string recaptcha)
        {
            return await Post<AuthResultBaseUi<SendRestoreCodeResultUi>>("Auth/SendPasswordRestoreCode", new { userName, type, recaptcha });
        }

        public async Task<AuthResultBaseUi<SendRestoreCodeResultUi>> SendPasswordRestoreCode(string userName, string type, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuthResultBaseUi<SendRestoreCodeResultUi>>("Auth/SendPasswordRestoreCode", new { userName, type, recaptcha }, cancellationToken, timeout);
        }

        /// <summary>
        /// refId is nullable and still appears in the payload when null, because the anonymous
        /// object always has all four properties.
        /// </summary>
        public async Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, string message, int? refId)
        {
            await this.Post("Auth/WriteAuditLog", new { severity, taskName, message, refId });
        }

        public async Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, string message, int? refId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Auth/WriteAuditLog", new { severity, taskName, message, refId }, cancellationToken, timeout);
        }
        #region IAuthController
        /// <summary>
        /// Returns dropdown items inside the same result wrapper used by the other restore calls,
        /// with userName and recaptcha bundled into one object.
        /// </summary>
        public async Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha)
        {
            return await this.Post<AuthResultBaseUi<DropDownItem[]>>("Auth/GetPasswordRestoreTypes", new { userName, recaptcha });
        }

        public async Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuthResultBaseUi<DropDownItem[]>>("Auth/GetPasswordRestoreTypes", new { userName, recaptcha }, cancellationToken, timeout);
        }

        /// <summary>
        /// The token is posted bare and the user name is read back through PostNullable.
        /// </summary>
        public async Task<string> GetPasswordResetTokenUserName(string token)
        {
            return await this.PostNullable<string>("Auth/GetPasswordResetTokenUserName", token);
        }

        public async Task<string> GetPasswordResetTokenUserName(string token, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<string>("Auth/GetPasswordResetTokenUserName", token, cancellationToken, timeout);
        }

        public async Task<string> GetChatBeaconScript()
        {
            // Sends an empty payload and reads the script text through PostNullable, like the
            // recaptcha key lookup.
            return await PostNullable<string>("Auth/GetChatBeaconScript", new { })!;
        }

        public async Task<string> GetChatBeaconScript(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<string>("Auth/GetChatBeaconScript", new { }, cancellationToken, timeout)!;
        }

        /// <summary>
        /// The session id is posted as a bare string, and the bool that comes back is the route's
        /// answer for that session.
        /// </summary>
        public async Task<bool> CompleteDeviceAuth(string sessionId)
        {
            return await this.Post<bool>("Auth/CompleteDeviceAuth", sessionId);
        }

        public async Task<bool> CompleteDeviceAuth(string sessionId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Auth/CompleteDeviceAuth", sessionId, cancellationToken, timeout);
        }

        #endregion
    }
}
