using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.OAuth;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// Service that esAutomationAuthController and esAuthController pass their calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IAuthController
{
    /// <summary>
    /// OAuth token endpoint for automation clients: exchanges an authorization code or a refresh
    /// token (by grantType) for an access token.
    /// </summary>
    Task<Result<AuthTokenResponse>> Token(string grantType, string clientId, string clientSecret, string redirectUri, string code, string refreshToken);

    Base.Users.UserSettings GetBrandingPolicy();
    Base.Users.UserPasswordPolicy GetFirstInstallPasswordPolicy(int userId, string ip);
    bool IsFirstInstall(string ip);
    int ChangeUserFirstUsernameAndPassword(int userId, string username, string password, string ip);
    bool IsExternalLoginEnabled(Base.ExternalLogin.ExternalLoginDest destination, Base.Users.ExternalLoginType externalLoginType);
    string GetExternalLoginChallengeUrl(Base.ExternalLogin.ExternalLoginDest destination, Base.Users.ExternalLoginType externalLoginType);
    string? GetExternalLoginLogoutUrl(Base.Users.ExternalLoginType externalLoginType);
    Base.Auth.AuthResultBase<Base.Users.UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip);
    Base.Auth.AuthResultBase<bool> SendPasswordRestoreCode(string username, Base.Users.UserPasswordRestoreType type, string recaptcha, string ip);
    Base.Auth.AuthResultBase<Base.Auth.ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip);
    Base.Auth.AuthResultBase<Base.Auth.RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip);
    Base.Auth.AuthResultBase<Base.Users.UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip);
    bool IsPasswordCompromised(string password, int breachTolerance);
    Base.Auth.AuthResult Login(Base.Auth.AuthLogin data);
    Base.Auth.JwtTokenResponse IssueJwtToken(Base.Auth.JwtTokenRequest request, string ip);
    Base.Auth.JwtTokenResponse RefreshJwtToken(string refreshToken, string ip);
    bool RevokeJwtRefreshToken(int userId);
    /// <summary>
    /// Issues a refresh token for the named user (a device sign-in that the user completed in the browser), so the
    /// agent can renew its JWT without another login.
    /// </summary>
    Base.Auth.JwtAuthResult GenerateRefreshTokenForUser(string userName);
    /// <summary>
    /// Redeems a device agent's refresh token: the result names the user it was issued to and carries the next
    /// refresh token.
    /// </summary>
    Base.Auth.JwtAuthResult RefreshDeviceAgentToken(string refreshToken, string ip);
    Base.Auth.AuthResultBase<Base.Users.UserPasswordPolicy> GetPasswordPolicyByPassword(string username, string password, bool isExternalLogin, string recaptcha, string ip);
    Base.Auth.ExternalAuthResult ExternalLogin(Base.ExternalLogin.ExternalLoginDest dest, Base.Users.ExternalLoginType type, TalleRex.Providers.Base.Common.KeyValue[] args);
    string SaveExternalLoginIdentitySession(Base.ExternalLogin.ExternalLoginDest dest, Base.Users.ExternalLoginType type, TalleRex.Providers.Base.Common.KeyValue[] args);
    bool IsCaptchaRequired(string username, string ip);
    string GetRecaptchaPublicKey();
    void WriteAuditLog(Base.Tasks.AuditLogSeverity severity, Base.Tasks.AuditLogSource source, string taskName, string itemName, string message);
    Base.Auth.AuthResultBase<Base.Auth.InviteUserPasswordPolicyResult> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha, string ip);
    Base.Auth.AuthResultBase<int> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha, string ip);
    string GenerateChatBeaconIntegrationScript(Base.Users.UserInfo userInfo);
    Base.System.RecaptchaSettingsSafe GetRecaptchaSettings();
}
