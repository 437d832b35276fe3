namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.AuditLog;
    using TalleRex.Core.WebPortal.Dto.Auth;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's AuthController, called by the client through its proxy.
    /// </summary>
    public interface IAuthController
    {
        Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType, int? userId = null);

        Task<AuthUser> CurrentUserInfo();

        Task<bool> IsMicrosoftAuthenticated();

        Task<AuthResultUi> Login(AuthLoginUi data);

        Task Logout();

        Task<BrandingPolicy> GetBrandingPolicy();

        Task<string> GetRecaptchaPublicKey();

        Task<bool> IsCaptchaRequired(string? username = null);

        Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType);

        Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha);

        Task<AuthResultBaseUi<bool>> SendPasswordRestoreCode(string userName, string type, string recaptcha);

        Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha);

        Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha);

        Task<PasswordPolicy> GetPasswordPolicy(string userName, string code);

        Task<PasswordPolicy> GetPasswordPolicyByPassword(string userName, string password, bool isExternalLogin);

        Task<bool> IsPasswordCompromised(string password, int breachTolerance);

        Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, string message, int? refId = null);

        Task DeleteCookie(string key);

        Task AutoLogin(string login, string password);
    }
}
