namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esAuth: passes each call on to the service that does the work, with the arguments as given.
/// </summary>
public class esAuthController
{
    private readonly Code.Auth.IAuthController _authController;
    private readonly Code.Users.IUserController _userController;
    private readonly Code.System.ISystemController _systemController;

    public esAuthController(Code.Auth.IAuthController authController, Code.Users.IUserController userController, Code.System.ISystemController systemController)
    {
        _authController = authController;
        _userController = userController;
        _systemController = systemController;
    }

    public Base.Users.UserSettings GetBrandingPolicy() => _authController.GetBrandingPolicy();

    public Base.Users.UserPasswordPolicy GetFirstInstallPasswordPolicy(int userId, string ip) => _authController.GetFirstInstallPasswordPolicy(userId, ip);

    public bool IsFirstInstall(string ip) => _authController.IsFirstInstall(ip);

    public int ChangeUserFirstUsernameAndPassword(int userId, string username, string password, string ip) => _authController.ChangeUserFirstUsernameAndPassword(userId, username, password, ip);

    public bool IsExternalLoginEnabled(Base.ExternalLogin.ExternalLoginDest destination, Base.Users.ExternalLoginType externalLoginType) => _authController.IsExternalLoginEnabled(destination, externalLoginType);

    public string GetExternalLoginChallengeUrl(Base.ExternalLogin.ExternalLoginDest destination, Base.Users.ExternalLoginType externalLoginType) => _authController.GetExternalLoginChallengeUrl(destination, externalLoginType);

    public string? GetExternalLoginLogoutUrl(Base.Users.ExternalLoginType externalLoginType) => _authController.GetExternalLoginLogoutUrl(externalLoginType);

    public Base.Auth.AuthResultBase<Base.Users.UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip) => _authController.GetPasswordRestoreTypes(username, recaptcha, ip);

    public Base.Auth.AuthResultBase<bool> SendPasswordRestoreCode(string username, Base.Users.UserPasswordRestoreType type, string recaptcha, string ip) => _authController.SendPasswordRestoreCode(username, type, recaptcha, ip);

    public Base.Auth.AuthResultBase<Base.Auth.ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip) => _authController.ReissuePasswordRestoreCode(username, code, recaptcha, ip);

    public Base.Auth.AuthResultBase<Base.Auth.RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip) => _authController.RestorePassword(username, code, password, recaptcha, ip);

    public Base.Auth.AuthResultBase<Base.Users.UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip) => _authController.GetPasswordPolicy(username, code, recaptcha, ip);

    public bool IsPasswordCompromised(string password, int breachTolerance) => _authController.IsPasswordCompromised(password, breachTolerance);

    public Base.Auth.AuthResult Login(Base.Auth.AuthLogin data) => _authController.Login(data);

    public Base.Auth.JwtTokenResponse IssueJwtToken(Base.Auth.JwtTokenRequest request, string ip) => _authController.IssueJwtToken(request, ip);

    public Base.Auth.JwtTokenResponse RefreshJwtToken(string refreshToken, string ip) => _authController.RefreshJwtToken(refreshToken, ip);

    public bool RevokeJwtRefreshToken(int userId) => _authController.RevokeJwtRefreshToken(userId);

    public Base.Auth.AuthResultBase<Base.Users.UserPasswordPolicy> GetPasswordPolicyByPassword(string username, string password, bool isExternalLogin, string recaptcha, string ip) => _authController.GetPasswordPolicyByPassword(username, password, isExternalLogin, recaptcha, ip);

    public Base.Auth.ExternalAuthResult ExternalLogin(Base.ExternalLogin.ExternalLoginDest dest, Base.Users.ExternalLoginType type, TalleRex.Providers.Base.Common.KeyValue[] args) => _authController.ExternalLogin(dest, type, args);

    public string SaveExternalLoginIdentitySession(Base.ExternalLogin.ExternalLoginDest dest, Base.Users.ExternalLoginType type, TalleRex.Providers.Base.Common.KeyValue[] args) => _authController.SaveExternalLoginIdentitySession(dest, type, args);

    public bool IsCaptchaRequired(string username, string ip) => _authController.IsCaptchaRequired(username, ip);

    public string GetRecaptchaPublicKey() => _authController.GetRecaptchaPublicKey();

    public void WriteAuditLog(Base.Tasks.AuditLogSeverity severity, Base.Tasks.AuditLogSource source, string taskName, string itemName, string message) => _authController.WriteAuditLog(severity, source, taskName, itemName, message);

    public Base.Auth.AuthResultBase<Base.Auth.InviteUserPasswordPolicyResult> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha, string ip) => _authController.GetInviteUserPasswordPolicyByLinkCode(linkCode, recaptcha, ip);

    public Base.Auth.AuthResultBase<int> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha, string ip) => _authController.ChangePasswordByLinkCode(linkCode, password, recaptcha, ip);

    public string GenerateChatBeaconIntegrationScript(Base.Users.UserInfo userInfo) => _authController.GenerateChatBeaconIntegrationScript(userInfo);

    public Base.System.RecaptchaSettingsSafe GetRecaptchaSettings() => _authController.GetRecaptchaSettings();
}
