using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;
using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// Sign-in of the WebPortal: first install, login with its lock-out, captcha and second-factor rules, password restore,
/// JWT and device agent tokens, and the anonymous settings that the sign-in pages read. Every member here may be called
/// by nobody signed in, so it reads users and their state straight from the context.
/// </summary>
public partial class AuthController : IAuthController
{
    /// <summary>
    /// Lock-out limits where the TalleRex password policy sets none (no policy stored, or a value left empty): five
    /// wrong passwords in a row lock the account for 15 minutes, and a failure older than 15 minutes starts the count
    /// again.
    /// </summary>
    public const int DefaultLockoutThreshold = 5;
    public const int DefaultLockoutMinutes = 15;
    public const int DefaultLockoutResetMinutes = 15;

    /// <summary>Wrong passwords after which the captcha is asked when the reCAPTCHA settings name no count.</summary>
    private const int DefaultCaptchaAttempts = 3;
    private const int DefaultCaptchaRememberMinutes = 30;

    /// <summary>
    /// The negative codes that <see cref="ChangeUserFirstUsernameAndPassword"/> answers (the portal turns any negative
    /// code into an API error): the install is no longer new, the password breaks the policy, the name is empty or too
    /// long, the name belongs to another user, the user is not the first-install administrator.
    /// </summary>
    public const int ErrorNotFirstInstall = -110;
    public const int ErrorPasswordPolicy = -111;
    public const int ErrorInvalidUserName = -112;
    public const int ErrorUserNameExists = -113;
    public const int ErrorNotFirstInstallUser = -114;

    private const string AuditSource = nameof(AuditLogSource.User);

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ISystemController _system;
    private readonly ITaskManager _tasks;

    public AuthController(EnterpriseServerContext db, SecurityContext security, ISystemController system, ITaskManager tasks)
    {
        _db = db;
        _security = security;
        _system = system;
        _tasks = tasks;
    }

    #region First install

    /// <summary>The install is new while the administrator that MigrationManager made has no password.</summary>
    public bool IsFirstInstall(string ip) =>
        _db.Users.Any(u => u.UserID == MigrationManager.AdministratorUserId && (u.Password == null || u.Password == ""));

    public UserPasswordPolicy GetFirstInstallPasswordPolicy(int userId, string ip)
    {
        if (userId != MigrationManager.AdministratorUserId || !IsFirstInstall(ip))
            throw BusinessErrorCodes.Exception(ErrorNotFirstInstall);
        return UserSettingsStore.PasswordRules(_db, userId);
    }

    public int ChangeUserFirstUsernameAndPassword(int userId, string username, string password, string ip)
    {
        if (userId != MigrationManager.AdministratorUserId)
            return ErrorNotFirstInstallUser;
        if (!IsFirstInstall(ip))
            return ErrorNotFirstInstall;

        username = username?.Trim() ?? "";
        if (username.Length == 0 || username.Length > 50)
            return ErrorInvalidUserName;
        var lower = username.ToLower();
        if (_db.Users.Any(u => u.UserID != userId && u.Username != null && u.Username.ToLower() == lower))
            return ErrorUserNameExists;
        if (!PasswordPolicyValidator.IsValid(UserSettingsStore.PasswordRules(_db, userId), password, username))
            return ErrorPasswordPolicy;

        var user = _db.Users.First(u => u.UserID == userId);
        user.Username = username;
        SetPassword(user, password);
        user.LoginStatusID = (int)UserLoginStatus.Enabled;
        _db.SaveChanges();

        _tasks.WriteInfo(AuditSource, "FirstInstall", username, $"The administrator's name and password were set from {ip}.");
        return 0;
    }

    #endregion

    #region Login

    public AuthResult Login(AuthLogin data)
    {
        if (data == null || string.IsNullOrWhiteSpace(data.Login) || string.IsNullOrEmpty(data.Password))
            return new AuthResult { Result = AuthResultCode.InvalidLoginPassword };

        var user = FindUser(data.Login);
        if (user == null)
        {
            WriteLoginFailure(data.Login, data.Ip, "Sign-in with an unknown user name.");
            // The page shows one message for a wrong name and a wrong password: the name is not confirmed.
            return new AuthResult { Result = AuthResultCode.Error };
        }

        if (user.UserID == MigrationManager.AdministratorUserId && string.IsNullOrEmpty(user.Password))
            return new AuthResult { Result = AuthResultCode.FirstInstall };

        var lockout = GetLockoutRules(user.UserID);
        var now = DateTime.UtcNow;
        if (ReleaseExpiredLock(user, lockout, now))
            _db.SaveChanges();
        if (user.LoginStatusID == (int)UserLoginStatus.LockedOut)
            return new AuthResult { Result = AuthResultCode.AccountIsBlocked, IsLocked = true };

        if (IsCaptchaRequired(user, now) && !VerifyRecaptcha(data.Recaptcha, data.Ip))
            return new AuthResult { Result = AuthResultCode.InvalidRecaprcha, IsRecaptchaRequired = true };

        if (!CryptoUtils.VerifyPassword(data.Password, user.Password, user.Salt))
            return FailPassword(user, lockout, data.Ip, now);

        if (user.LoginStatusID == (int)UserLoginStatus.Disabled || !IsActiveStatus(user.StatusID))
            return new AuthResult { Result = AuthResultCode.AccountIsBlocked };
        if (user.RequireExternalLogin && !data.IsExternal)
            return new AuthResult { Result = AuthResultCode.RequireExternalLogin };

        var secondFactor = CheckSecondFactor(user, data);
        if (secondFactor != null)
        {
            _db.SaveChanges();
            return secondFactor;
        }

        var policy = GetStoredPolicy(user.UserID);
        var expired = IsPasswordExpired(user, policy, now);
        if (expired && string.IsNullOrEmpty(data.NewPassword))
            return new AuthResult { Result = AuthResultCode.PasswordExpired, PasswordPolicy = UserSettingsStore.PasswordRules(_db, user.UserID) };
        if (!string.IsNullOrEmpty(data.NewPassword))
        {
            var change = ChangeExpiredPassword(user, policy, data.NewPassword);
            if (change != AuthResultCode.PasswordChanged)
                return new AuthResult { Result = change, PasswordPolicy = UserSettingsStore.PasswordRules(_db, user.UserID) };
        }

        user.FailedLogins = 0;
        user.FailedLoginUtc = null;
        user.LastLoginDate = now;
        user.TwoFactorToken = null;
        var token = IssueAuthToken(user, now);
        _db.SaveChanges();

        return SignedIn(user, token);
    }

    public bool IsCaptchaRequired(string username, string ip)
    {
        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        return user != null && IsCaptchaRequired(user, DateTime.UtcNow);
    }

    private AuthResult FailPassword(UsersEntity user, LockoutRules lockout, string? ip, DateTime now)
    {
        if (user.FailedLoginUtc is DateTime last && now - last > TimeSpan.FromMinutes(lockout.ResetMinutes))
            user.FailedLogins = 0;
        user.FailedLogins = (user.FailedLogins ?? 0) + 1;
        user.FailedLoginUtc = now;

        var locked = lockout.Enabled && user.FailedLogins >= lockout.Threshold;
        if (locked)
        {
            user.LoginStatusID = (int)UserLoginStatus.LockedOut;
            user.LoginLockedUtc = now;
        }
        _db.SaveChanges();

        WriteLoginFailure(user.Username, ip, $"Wrong password (failed attempt {user.FailedLogins}).");
        if (locked)
            _tasks.WriteWarning(AuditSource, "LoginLockout", user.Username,
                $"The account is locked for {lockout.Minutes} minutes after {user.FailedLogins} wrong passwords.", $"IP={ip}");

        return new AuthResult
        {
            Result = locked ? AuthResultCode.AccountIsBlocked : AuthResultCode.Error,
            IsLocked = locked,
            IsRecaptchaRequired = IsCaptchaRequired(user, now)
        };
    }

    private void WriteLoginFailure(string? userName, string? ip, string message) =>
        _tasks.WriteWarning(AuditSource, "Login", userName, message, $"IP={ip}");

    /// <summary>A lock whose time is over is lifted, and the count of failures starts again.</summary>
    private static bool ReleaseExpiredLock(UsersEntity user, LockoutRules lockout, DateTime now)
    {
        if (user.LoginStatusID != (int)UserLoginStatus.LockedOut)
            return false;
        if (user.LoginLockedUtc is DateTime lockedAt && now - lockedAt < TimeSpan.FromMinutes(lockout.Minutes))
            return false;
        user.LoginStatusID = (int)UserLoginStatus.Enabled;
        user.LoginLockedUtc = null;
        user.FailedLogins = 0;
        return true;
    }

    private static bool IsActiveStatus(int statusId) =>
        statusId == (int)UserStatus.Active || statusId == 0;

    /// <summary>
    /// The second factor that the user set (TwoFactorProvider): null when it is passed or none is set, else the result to
    /// answer. An e-mail code is sent when the login comes without one and kept, hashed, in TwoFactorToken.
    /// </summary>
    private AuthResult? CheckSecondFactor(UsersEntity user, AuthLogin data)
    {
        if (!Enum.TryParse(user.TwoFactorProvider, true, out TwoFactorProvider provider) || provider == TwoFactorProvider.None)
            return null;

        if (provider == TwoFactorProvider.OTP)
        {
            if (string.IsNullOrEmpty(user.AuthenticatorOtpSecret))
                return new AuthResult { Result = AuthResultCode.AuthenticatorOtpNotSetup };
            if (string.IsNullOrEmpty(data.TwoFactorCode))
                return new AuthResult { Result = AuthResultCode.TwoFactorRequired, TwoFactorProviders = [TwoFactorProvider.OTP] };
            return AuthOtpService.VerifyCode(user.AuthenticatorOtpSecret, data.TwoFactorCode)
                ? null
                : new AuthResult { Result = AuthResultCode.InvalidTwoFactor, TwoFactorProviders = [TwoFactorProvider.OTP] };
        }

        // E-mail, and SMS for which no sender exists here: the code goes to the user's e-mail address.
        if (string.IsNullOrEmpty(user.Email))
            return new AuthResult { Result = AuthResultCode.Error };
        if (string.IsNullOrEmpty(data.TwoFactorCode))
        {
            var code = NewNumericCode();
            user.TwoFactorToken = $"{DateTime.UtcNow.AddMinutes(10).Ticks}:{Sha256(code)}";
            MailTemplateLetters.Send(_db, _system, user.UserID, "PeerTwoFactorCodeLetter", user.Email, new Dictionary<string, string?>
            {
                ["Username"] = user.Username, ["FirstName"] = user.FirstName, ["LastName"] = user.LastName, ["Email"] = user.Email, ["Code"] = code, ["Minutes"] = "10",
            }, "Your sign-in code", $"Your sign-in code is {code}. It is valid for 10 minutes.", false, null, user.HtmlMail ?? true);
            return new AuthResult { Result = AuthResultCode.TwoFactorRequired, TwoFactorProviders = [TwoFactorProvider.Email] };
        }

        var parts = user.TwoFactorToken?.Split(':');
        var valid = parts?.Length == 2 && long.TryParse(parts[0], out var ticks) && ticks > DateTime.UtcNow.Ticks
            && CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(parts[1]), Encoding.ASCII.GetBytes(Sha256(data.TwoFactorCode.Trim())));
        return valid ? null : new AuthResult { Result = AuthResultCode.InvalidTwoFactor, TwoFactorProviders = [TwoFactorProvider.Email] };
    }

    private static bool IsPasswordExpired(UsersEntity user, UserPasswordPolicyExtended? policy, DateTime now) =>
        policy is { PolicyEnabled: true, PasswodMaxAge: > 0 } && user.PasswordChanged is DateTime changed
        && now - changed > TimeSpan.FromDays(policy.PasswodMaxAge.Value);

    /// <summary>A new password given at login (the old one expired): the policy and the password history decide.</summary>
    private AuthResultCode ChangeExpiredPassword(UsersEntity user, UserPasswordPolicyExtended? policy, string newPassword)
    {
        if (!PasswordPolicyValidator.IsValid(UserSettingsStore.PasswordRules(_db, user.UserID), newPassword, user.Username))
            return AuthResultCode.NewPasswordInvalid;
        if (CryptoUtils.VerifyPassword(newPassword, user.Password, user.Salt) || IsInHistory(user.UserID, newPassword, policy))
            return AuthResultCode.NewPasswordUsed;

        SetPassword(user, newPassword);
        return AuthResultCode.PasswordChanged;
    }

    private bool IsInHistory(int userId, string password, UserPasswordPolicyExtended? policy)
    {
        var depth = policy?.EnforcePasswordHistory ?? 0;
        if (depth <= 0)
            return false;
        return _db.UserPasswords.Where(p => p.UserID == userId).OrderByDescending(p => p.PasswordDate).Take(depth).ToList()
            .Any(p => CryptoUtils.VerifyPassword(password, p.Password, p.Salt));
    }

    /// <summary>Hashes the password under a new salt and keeps it in the user's password history.</summary>
    private void SetPassword(UsersEntity user, string password)
    {
        var now = DateTime.UtcNow;
        user.Salt = CryptoUtils.NewSalt();
        user.Password = CryptoUtils.HashPassword(password, user.Salt);
        user.PasswordChanged = now;
        user.Changed = now;
        user.FailedLogins = 0;
        user.FailedLoginUtc = null;
        _db.UserPasswords.Add(new UserPasswordsEntity { UserID = user.UserID, PasswordDate = now, Password = user.Password, Salt = user.Salt });
    }

    /// <summary>A session token for the signed-in user: the portal keeps it, the row keeps its hash and expiry.</summary>
    private string IssueAuthToken(UsersEntity user, DateTime now)
    {
        var token = NewToken();
        user.AuthTokenSalt = CryptoUtils.NewSalt();
        user.AuthToken = CryptoUtils.HashPassword(token, user.AuthTokenSalt);
        user.AuthTokenExpirationDate = now.AddMinutes(Base.Constants.AuthConfigurations.SessionTimeoutMinutes);
        return token;
    }

    private AuthResult SignedIn(UsersEntity user, string token)
    {
        var effectiveUserId = user.IsPeer && user.OwnerID.HasValue ? user.OwnerID.Value : user.UserID;
        var peerRoleId = user.PeerRoleId ?? 0;
        return new AuthResult
        {
            Result = AuthResultCode.Success,
            UserName = user.Username,
            AuthToken = token,
            UserId = user.UserID,
            EffectiveUserId = effectiveUserId,
            OwnerId = user.OwnerID ?? 0,
            Email = user.Email,
            Role = (UserRole)user.RoleID,
            IsPeer = user.IsPeer,
            PeerRoleId = peerRoleId,
            EffectivePeerRoleId = peerRoleId,
            AccountType = (int)AccountTypeOf(user),
            Permissions = GetPermissions(peerRoleId)
        };
    }

    /// <summary>The account type that the portal reads from the sign-in: a peer's is its own role's or its owner's, the lesser (a customer's without an owner).</summary>
    private PeerPermContext AccountTypeOf(UsersEntity user)
    {
        if (!user.IsPeer)
            return AccountTypes.Of((UserRole)user.RoleID);
        var ownerRole = _db.Users.Where(u => u.UserID == user.OwnerID).Select(u => (int?)u.RoleID).FirstOrDefault();
        return ownerRole == null ? PeerPermContext.Customer : AccountTypes.OfPeer((UserRole)user.RoleID, (UserRole)ownerRole.Value);
    }

    /// <summary>The pages of the user's peer role with their access; a user without a role has no page limits.</summary>
    private List<AuthPermission> GetPermissions(int peerRoleId) =>
        peerRoleId <= 0
            ? []
            : _db.PeerRoleModules.Where(m => m.PeerRoleId == peerRoleId).OrderBy(m => m.ID).ToList()
                .Select(m => new AuthPermission
                {
                    PageControlName = string.IsNullOrEmpty(m.Control) ? m.Page : $"{m.Page}.{m.Control}",
                    AccessType = m.AccessType
                }).ToList();

    #endregion

    #region Captcha

    public string GetRecaptchaPublicKey()
    {
        var settings = GetRecaptchaSystemSettings();
        return settings.GetValueOrDefault(SystemSettings.RechaptchaEnable, false) ? settings[SystemSettings.RechaptchaPublicKey] : null!;
    }

    public Base.System.RecaptchaSettingsSafe GetRecaptchaSettings()
    {
        var settings = GetRecaptchaSystemSettings();
        return new Base.System.RecaptchaSettingsSafe
        {
            Enable = settings.GetValueOrDefault(SystemSettings.RechaptchaEnable, false),
            PublicKey = settings[SystemSettings.RechaptchaPublicKey],
            AttempsCount = settings.GetValueOrDefault(SystemSettings.RechaptchaAttemptsCount, DefaultCaptchaAttempts),
            RememberMinutes = settings.GetValueOrDefault(SystemSettings.RechaptchaRememberMinutes, DefaultCaptchaRememberMinutes)
        };
    }

    /// <summary>The captcha is asked once the user's recent wrong passwords reach the count that the settings name.</summary>
    private bool IsCaptchaRequired(UsersEntity user, DateTime now)
    {
        var settings = GetRecaptchaSettings();
        if (!settings.Enable || string.IsNullOrEmpty(settings.PublicKey))
            return false;
        return (user.FailedLogins ?? 0) >= settings.AttempsCount
            && user.FailedLoginUtc is DateTime last && now - last < TimeSpan.FromMinutes(settings.RememberMinutes);
    }

    private bool IsCaptchaRequiredFor(string? username) =>
        !string.IsNullOrWhiteSpace(username) && FindUser(username) is UsersEntity user && IsCaptchaRequired(user, DateTime.UtcNow);

    /// <summary>Asks Google's reCAPTCHA service whether the answer is right (the private key of the settings).</summary>
    private bool VerifyRecaptcha(string? response, string? ip)
    {
        if (string.IsNullOrEmpty(response))
            return false;
        var secret = _system.GetSystemSettingsActive(SystemSettings.RecaptchaSettings, true)?[SystemSettings.RechaptchaPrivateKey];
        if (string.IsNullOrEmpty(secret))
            return false;

        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["secret"] = secret,
            ["response"] = response,
            ["remoteip"] = ip ?? ""
        });
        try
        {
            using var answer = http.PostAsync("https://www.google.com/recaptcha/api/siteverify", form).GetAwaiter().GetResult();
            using var json = JsonDocument.Parse(answer.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            return json.RootElement.TryGetProperty("success", out var success) && success.GetBoolean();
        }
        catch (HttpRequestException)
        {
            return false;
        }
    }

    private SystemSettings GetRecaptchaSystemSettings() =>
        _system.GetSystemSettings(SystemSettings.RecaptchaSettings) ?? new SystemSettings();

    #endregion

    #region Audit log

    /// <summary>A record that a portal asks for, written through the task manager like every other audit record.</summary>
    public void WriteAuditLog(AuditLogSeverity severity, AuditLogSource source, string taskName, string itemName, string message)
    {
        var sourceName = source.ToString();
        switch (severity)
        {
            case AuditLogSeverity.Information:
                _tasks.WriteInfo(sourceName, taskName, itemName, message);
                break;
            case AuditLogSeverity.Warning:
            case AuditLogSeverity.SlowCall:
                _tasks.WriteWarning(sourceName, taskName, itemName, message, null!);
                break;
            default:
                using (_tasks.StartTask(sourceName, taskName, itemName))
                    _tasks.WriteError(null!, message);
                break;
        }
    }

    #endregion

    #region Shared helpers

    private UsersEntity? FindUser(string userName)
    {
        var lower = userName.Trim().ToLower();
        return _db.Users.FirstOrDefault(u => u.Username != null && u.Username.ToLower() == lower);
    }

    /// <summary>The TalleRex password policy that applies to the user, as stored (null when none is stored).</summary>
    private UserPasswordPolicyExtended? GetStoredPolicy(int userId)
    {
        var settings = UserSettingsStore.Load(_db, userId, UserSettings.TalleRex_POLICY);
        return string.IsNullOrWhiteSpace(settings[UserSettings.TALLEREX_POLICY_PASSWORD_POLICY]) ? null : UserSettingsStore.ParsePasswordPolicy(settings);
    }

    internal readonly record struct LockoutRules(bool Enabled, int Threshold, int Minutes, int ResetMinutes);

    /// <summary>The lock-out of the stored policy where it is enabled; the default limits where no policy is stored.</summary>
    private LockoutRules GetLockoutRules(int userId)
    {
        var policy = GetStoredPolicy(userId);
        if (policy is not { PolicyEnabled: true })
            return new LockoutRules(true, DefaultLockoutThreshold, DefaultLockoutMinutes, DefaultLockoutResetMinutes);
        return new LockoutRules(policy.AccountLockoutEnabled,
            policy.AccountLockoutThreshold is > 0 ? policy.AccountLockoutThreshold.Value : DefaultLockoutThreshold,
            policy.AccountLockoutDuration is > 0 ? policy.AccountLockoutDuration.Value : DefaultLockoutMinutes,
            policy.AccountLockoutResetCounterAfter is > 0 ? policy.AccountLockoutResetCounterAfter.Value : DefaultLockoutResetMinutes);
    }

    private static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string NewNumericCode() => RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");

    private static string Sha256(string value) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value)));

    #endregion
}
