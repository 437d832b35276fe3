namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Auth;
    using TalleRex.Core.WebDavPortal.Dto.Common;

    /// <summary>
    /// Actions of the WebDavPortal server's AuthController, called by the client through its proxy.
    /// </summary>
    public interface IAuthController
    {
        Task<AuthorizedUser> CurrentUserInfo();

        Task DeleteCookie(string key);

        Task<BrandingPolicy> GetBrandingPolicy();

        Task<string> GetExternalLoginChallengeUrl(ExternalLoginTypeUi externalLoginType, string callbackUrl, ExternalLoginCallbackTypeUi callbackType);

        Task<PasswordPolicy> GetPasswordPolicy(string userName, string code);

        Task<PasswordPolicy> GetPasswordPolicyForCurrentUser();

        Task<string> GetRecaptchaPublicKey();

        Task<bool> IsCaptchaRequired(string username);

        Task<bool> IsExternalLoginEnabled(ExternalLoginTypeUi externalLoginType);

        Task<bool> IsPasswordCompromised(string password, int breachTolerance);

        Task<AuthResultUi> Login(LoginModel data);

        Task Logout();

        Task<AuthResultBaseUi<ReissueRestoreCodeResultUi>> ReissuePasswordRestoreCode(string userName, string code, string recaptcha);

        Task<AuthResultBaseUi<RestorePasswordResultCodeUi>> RestorePassword(string userName, string code, string password, string recaptcha);

        Task<AuthResultBaseUi<SendRestoreCodeResultUi>> SendPasswordRestoreCode(string userName, string type, string recaptcha);

        Task WriteAuditLog(AuditLogSeverityUi severity, ClientAuditLogTaskName taskName, string message, int? refId = null);

        Task<AuthResultBaseUi<DropDownItem[]>> GetPasswordRestoreTypes(string userName, string recaptcha);

        Task<string> GetPasswordResetTokenUserName(string token);

        Task<string> GetChatBeaconScript();

        Task<bool> CompleteDeviceAuth(string sessionId);
    }
}
