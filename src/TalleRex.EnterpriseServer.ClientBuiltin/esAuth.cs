/*
 * Wraps an authentication controller built from the given auth, user and system controllers, and
 * exposes its branding, first-install, login, JWT, external-login, password-restore, captcha and
 * audit-write calls as tasks. Each method runs one synchronous controller call on a pool thread.
 * Some methods await Task.Run and others return its task directly. Callers see the same behaviour
 * either way, because Task.Run stores any exception in the task it returns. The client ip passed
 * to many methods is forwarded untouched and not read here.
 */
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esAuth
{
    /// <summary>
    /// Built once in the constructor and shared by all methods; this class keeps no other state.
    /// </summary>
    private readonly esAuthController _base;
    
    public esAuth(Code.Auth.IAuthController authController,
        Code.Users.IUserController userController,
        Code.System.ISystemController systemController)
    {
        _base = new esAuthController(authController, userController, systemController);
    }
    
    public async Task<Base.Users.UserSettings> GetBrandingPolicyAsync()
    {
        return await Task.Run(() =>
        {
            return _base.GetBrandingPolicy();
        });
    }

    public async Task<Base.Users.UserPasswordPolicy> GetFirstInstallPasswordPolicyAsync(int userId, string ip)
    {
        return await Task.Run(() =>
        {
            return _base.GetFirstInstallPasswordPolicy(userId, ip);
        });
    }

    /// <summary>
    /// The ip string is passed straight to the controller; any use of it as a key or check happens
    /// there, not in this wrapper.
    /// </summary>
    public async Task<bool> IsFirstInstallAsync(string ip)
    {
        return await Task.Run(() =>
        {
            return _base.IsFirstInstall(ip);
        });
    }

    public async Task<int> ChangeUserFirstUsernameAndPasswordAsync(int userId, string username, string password, string ip)
    {
        return await Task.Run(() =>
        {
            return _base.ChangeUserFirstUsernameAndPassword(userId, username, password, ip);
        });
    }
    
    public async Task<bool> IsExternalLoginEnabledAsync(Base.ExternalLogin.ExternalLoginDest destination, Base.Users.ExternalLoginType externalLoginType)
    {
        return await Task.Run(() =>
        {
            return _base.IsExternalLoginEnabled(destination, externalLoginType);
        });
    }
    
    public async Task<string> GetExternalLoginChallengeUrlAsync(Base.ExternalLogin.ExternalLoginDest destination, Base.Users.ExternalLoginType externalLoginType)
    {
        return await Task.Run(() =>
        {
            return _base.GetExternalLoginChallengeUrl(destination, externalLoginType);
        });
    }

    /// <summary>
    /// The result is declared nullable, so callers must handle a null URL for a login type.
    /// </summary>
    public async Task<string?> GetExternalLoginLogoutUrlAsync(Base.Users.ExternalLoginType externalLoginType)
    {
        return await Task.Run(() =>
        {
            return _base.GetExternalLoginLogoutUrl(externalLoginType);
        });
    }

    public async Task<Base.Auth.AuthResultBase<Base.Users.UserPasswordRestoreTypeAddress[]>> GetPasswordRestoreTypesAsync(string username, string recaptcha, string ip)
    {
        return await Task.Run(() =>
        {
            return _base.GetPasswordRestoreTypes(username, recaptcha, ip);
        });
    }

    /// <summary>
    /// Returning the Task.Run task directly skips an extra async state machine. A controller
    /// exception still lands in the returned task rather than being thrown by this call, because
    /// Task.Run captures it.
    /// </summary>
    public Task<Base.Auth.AuthResultBase<bool>> SendPasswordRestoreCodeAsync(
        string username,
        Base.Users.UserPasswordRestoreType type,
        string recaptcha,
        string ip
    )
    {
        return Task.Run(() => _base.SendPasswordRestoreCode(username, type, recaptcha, ip));
    }

    public Task<Base.Auth.AuthResultBase<Base.Auth.ReissueRestoreCodeResult>> ReissuePasswordRestoreCodeAsync(
        string username,
        string code,
        string recaptcha,
        string ip
    )
    {
        return Task.Run(() => _base.ReissuePasswordRestoreCode(username, code, recaptcha, ip));
    }

    public Task<Base.Auth.AuthResultBase<Base.Auth.RestorePasswordResultCode>> RestorePasswordAsync(
        string username,
        string code,
        string password,
        string recaptcha,
        string ip
    )
    {
        return Task.Run(() => _base.RestorePassword(username, code, password, recaptcha, ip));
    }

    public Task<Base.Auth.AuthResultBase<Base.Users.UserPasswordPolicy>> GetPasswordPolicyAsync(string username, string code, string recaptcha, string ip)
    {
        return Task.Run(() => _base.GetPasswordPolicy(username, code, recaptcha, ip));
    }

    /// <summary>
    /// breachTolerance is passed on with no range check in this wrapper.
    /// </summary>
    public Task<bool> IsPasswordCompromisedAsync(string password, int breachTolerance)
    {
        return Task.Run(() => _base.IsPasswordCompromised(password, breachTolerance));
    }

    public Task<Base.Auth.AuthResult> LoginAsync(Base.Auth.AuthLogin data)
    {
        return Task.Run(() => _base.Login(data));
    }

    public Task<Base.Auth.JwtTokenResponse> IssueJwtTokenAsync(Base.Auth.JwtTokenRequest request, string ip)
    {
        return Task.Run(() => _base.IssueJwtToken(request, ip));
    }

    public Task<Base.Auth.JwtTokenResponse> RefreshJwtTokenAsync(string refreshToken, string ip)
    {
        return Task.Run(() => _base.RefreshJwtToken(refreshToken, ip));
    }

    /// <summary>
    /// Only a user id is sent, unlike RefreshJwtTokenAsync, which takes a token string and ip.
    /// </summary>
    public Task<bool> RevokeJwtRefreshTokenAsync(int userId)
    {
        return Task.Run(() => _base.RevokeJwtRefreshToken(userId));
    }

	public Task<Base.Auth.AuthResultBase<Base.Users.UserPasswordPolicy>> GetPasswordPolicyByPasswordAsync(string username, string password, bool isExternalLogin, string recaptcha, string ip)
	{
		return Task.Run(() => _base.GetPasswordPolicyByPassword(username, password, isExternalLogin, recaptcha, ip));
	}

	/// <summary>
	/// The args array is a reference shared with the pool thread, so changing its elements after
	/// calling but before the task finishes can change what the controller reads.
	/// </summary>
	public Task<Base.Auth.ExternalAuthResult> ExternalLoginAsync(Base.ExternalLogin.ExternalLoginDest dest, Base.Users.ExternalLoginType type, Providers.Base.Common.KeyValue[] args)
	{
		return Task.Run(() => _base.ExternalLogin(dest, type, args));
	}

    /// <summary>
    /// Takes the same destination, type and args triple as ExternalLoginAsync, so callers can pass
    /// the same values to both.
    /// </summary>
    public async Task<string> SaveExternalLoginIdentitySessionAsync(Base.ExternalLogin.ExternalLoginDest dest, Base.Users.ExternalLoginType type, Providers.Base.Common.KeyValue[] args)
    {
        return await Task.Run(() =>
        {
            return _base.SaveExternalLoginIdentitySession(dest, type, args);
        });
    }

	public Task<bool> IsCaptchaRequiredAsync(string username, string ip)
	{
		return Task.Run(() => _base.IsCaptchaRequired(username, ip));
	}

    public Task<string> GetRecaptchaPublicKeyAsync()
	{
		return Task.Run(() => _base.GetRecaptchaPublicKey());
	}

    /// <summary>
    /// The returned task is the only carrier of a failed write; a caller that discards it without
    /// awaiting never sees the exception.
    /// </summary>
    public Task WriteAuditLogAsync(Base.Tasks.AuditLogSeverity severity, Base.Tasks.AuditLogSource source, string taskName, string itemName, string message)
	{
		return Task.Run(() => _base.WriteAuditLog(severity, source, taskName, itemName, message));
	}

    public Task<Base.Auth.AuthResultBase<Base.Auth.InviteUserPasswordPolicyResult>> GetInviteUserPasswordPolicyByLinkCodeAsync(string linkCode, string recaptcha, string ip)
    {
        return Task.Run(() => _base.GetInviteUserPasswordPolicyByLinkCode(linkCode, recaptcha, ip));
    }

    public Task<Base.Auth.AuthResultBase<int>> ChangePasswordByLinkCodeAsync(string linkCode, string password, string recaptcha, string ip)
    {
        return Task.Run(() => _base.ChangePasswordByLinkCode(linkCode, password, recaptcha, ip));
    }

    public async Task<string> GenerateChatBeaconIntegrationScriptAsync(Base.Users.UserInfo userInfo)
    {
        return await Task.Run(() =>
        {
            return _base.GenerateChatBeaconIntegrationScript(userInfo);
        });
    }

    public async Task<Base.System.RecaptchaSettingsSafe> GetRecaptchaSettingsAsync()
    {
        return await Task.Run(() =>
        {
            return _base.GetRecaptchaSettings();
        });
    }
}
