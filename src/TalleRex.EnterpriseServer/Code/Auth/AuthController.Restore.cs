using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// Password restore, the policies that the password pages show before sign-in, invitation links and the breach check.
/// A restore runs in two stages kept in the user's OneTimePasswordState: the short code sent by e-mail, then (once it
/// is proved) a long verified code that the page sends with the new password.
/// </summary>
public partial class AuthController
{
    /// <summary>Wrong tries of one sent code before it is dropped and a new one must be asked for.</summary>
    internal const int MaxRestoreAttempts = 3;
    /// <summary>Minutes a restore code lives where the policy's ResetCodeLifeSpan names none.</summary>
    private const int DefaultRestoreCodeMinutes = 15;

    /// <summary>An invitation link that no invitation holds (an expired one answers -119, as BusinessErrorCodes says).</summary>
    public const int ErrorInviteCodeUnknown = -115;
    private const int ErrorInviteCodeExpired = -119;

    private sealed class RestoreState
    {
        /// <summary>"c": a code was sent; "v": the code was proved and the verified code issued.</summary>
        public string S { get; set; } = "c";
        public string H { get; set; } = "";
        public long E { get; set; }
        public int A { get; set; }
    }

    public AuthResultBase<UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip)
    {
        if (!PassesCaptcha(username, recaptcha, ip))
            return new AuthResultBase<UserPasswordRestoreTypeAddress[]> { IsRecaptchaRequired = true, Result = [] };

        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        var types = user == null || string.IsNullOrEmpty(user.Email)
            ? []
            : new[] { new UserPasswordRestoreTypeAddress { Type = UserPasswordRestoreType.Email, Address = MaskEmail(user.Email) } };
        return new AuthResultBase<UserPasswordRestoreTypeAddress[]> { Result = types };
    }

    /// <summary>
    /// Sends a restore code by e-mail through the system's SMTP settings. No SMS sender exists here, so an SMS restore
    /// sends nothing and answers false.
    /// </summary>
    public AuthResultBase<bool> SendPasswordRestoreCode(string username, UserPasswordRestoreType type, string recaptcha, string ip)
    {
        if (!PassesCaptcha(username, recaptcha, ip))
            return new AuthResultBase<bool> { IsRecaptchaRequired = true };

        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        if (user == null || type != UserPasswordRestoreType.Email || string.IsNullOrEmpty(user.Email))
            return new AuthResultBase<bool> { Result = false };
        if (user.LoginStatusID == (int)UserLoginStatus.Disabled)
            return new AuthResultBase<bool> { IsLocked = true };

        var code = NewNumericCode();
        var minutes = RestoreCodeMinutes(user.UserID);
        SaveRestoreState(user, new RestoreState { S = "c", H = Sha256(code), E = DateTime.UtcNow.AddMinutes(minutes).Ticks });
        _db.SaveChanges();

        MailTemplateLetters.Send(_db, _system, user.UserID, "PasswordReminderLetter", user.Email, new Dictionary<string, string?>
        {
            ["Username"] = user.Username, ["FirstName"] = user.FirstName, ["LastName"] = user.LastName, ["Email"] = user.Email, ["Code"] = code, ["Minutes"] = minutes.ToString(),
        }, "Password restore code", $"Your password restore code is {code}. It is valid for {minutes} minutes.", false, null, user.HtmlMail ?? true);
        _tasks.WriteInfo(AuditSource, "SendPasswordRestoreCode", user.Username, $"A restore code was sent by e-mail (request from {ip}).");
        return new AuthResultBase<bool> { Result = true };
    }

    /// <summary>Proves the sent code and trades it for the verified code that the next steps take.</summary>
    public AuthResultBase<ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip)
    {
        if (!PassesCaptcha(username, recaptcha, ip))
            return new AuthResultBase<ReissueRestoreCodeResult> { IsRecaptchaRequired = true };

        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        var state = user == null ? null : ReadRestoreState(user);
        if (user == null || state == null || state.S != "c" || state.E < DateTime.UtcNow.Ticks)
            return new AuthResultBase<ReissueRestoreCodeResult> { Result = new ReissueRestoreCodeResult { IsValid = false, IsLastAttempt = true } };

        if (!HashEquals(state.H, code?.Trim()))
        {
            state.A++;
            var last = state.A >= MaxRestoreAttempts - 1;
            SaveRestoreState(user, state.A >= MaxRestoreAttempts ? null : state);
            _db.SaveChanges();
            return new AuthResultBase<ReissueRestoreCodeResult> { Result = new ReissueRestoreCodeResult { IsValid = false, IsLastAttempt = last } };
        }

        var verified = NewToken();
        SaveRestoreState(user, new RestoreState { S = "v", H = Sha256(verified), E = DateTime.UtcNow.AddMinutes(RestoreCodeMinutes(user.UserID)).Ticks });
        _db.SaveChanges();
        return new AuthResultBase<ReissueRestoreCodeResult> { Result = new ReissueRestoreCodeResult { IsValid = true, NewCode = verified } };
    }

    public AuthResultBase<RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip)
    {
        if (!PassesCaptcha(username, recaptcha, ip))
            return new AuthResultBase<RestorePasswordResultCode> { IsRecaptchaRequired = true, Result = RestorePasswordResultCode.InvalidRecaptcha };

        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        var state = user == null ? null : ReadRestoreState(user);
        if (user == null || state == null || state.S != "v" || !HashEquals(state.H, code))
            return new AuthResultBase<RestorePasswordResultCode> { Result = RestorePasswordResultCode.Error };
        if (state.E < DateTime.UtcNow.Ticks)
            return new AuthResultBase<RestorePasswordResultCode> { Result = RestorePasswordResultCode.CodeExpired };
        if (!PasswordPolicyValidator.IsValid(UserSettingsStore.PasswordRules(_db, user.UserID), password, user.Username))
            return new AuthResultBase<RestorePasswordResultCode> { Result = RestorePasswordResultCode.Error };
        if (CryptoUtils.VerifyPassword(password, user.Password, user.Salt) || IsInHistory(user.UserID, password, GetStoredPolicy(user.UserID)))
            return new AuthResultBase<RestorePasswordResultCode> { Result = RestorePasswordResultCode.Used };

        SetPassword(user, password);
        SaveRestoreState(user, null);
        if (user.LoginStatusID == (int)UserLoginStatus.LockedOut)
        {
            user.LoginStatusID = (int)UserLoginStatus.Enabled;
            user.LoginLockedUtc = null;
        }
        _db.SaveChanges();
        _tasks.WriteInfo(AuditSource, "RestorePassword", user.Username, $"The password was restored (request from {ip}).");
        return new AuthResultBase<RestorePasswordResultCode> { Result = RestorePasswordResultCode.Success };
    }

    /// <summary>The policy of the user whose verified restore code is given; no policy for a wrong code.</summary>
    public AuthResultBase<UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip)
    {
        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        var state = user == null ? null : ReadRestoreState(user);
        if (user == null || state == null || state.S != "v" || state.E < DateTime.UtcNow.Ticks || !HashEquals(state.H, code))
            return new AuthResultBase<UserPasswordPolicy>();
        return new AuthResultBase<UserPasswordPolicy> { Result = UserSettingsStore.PasswordRules(_db, user.UserID) };
    }

    /// <summary>The policy for a user whose password expired at login: the old password proves the caller.</summary>
    public AuthResultBase<UserPasswordPolicy> GetPasswordPolicyByPassword(string username, string password, bool isExternalLogin, string recaptcha, string ip)
    {
        if (!PassesCaptcha(username, recaptcha, ip))
            return new AuthResultBase<UserPasswordPolicy> { IsRecaptchaRequired = true };
        var user = string.IsNullOrWhiteSpace(username) ? null : FindUser(username);
        if (user == null || !CryptoUtils.VerifyPassword(password ?? "", user.Password, user.Salt))
            return new AuthResultBase<UserPasswordPolicy>();
        return new AuthResultBase<UserPasswordPolicy> { Result = UserSettingsStore.PasswordRules(_db, user.UserID) };
    }

    /// <summary>
    /// Whether the password is in more breaches than the tolerance allows, by the k-anonymity range query of the Pwned
    /// Passwords service (only the first five hex digits of its SHA-1 leave the server). Where the service cannot be
    /// reached the answer is false: the check is advice, never a reason to refuse a password by itself.
    /// </summary>
    public bool IsPasswordCompromised(string password, int breachTolerance)
    {
        if (string.IsNullOrEmpty(password))
            return false;
        var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(password)));
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            var lines = http.GetStringAsync($"https://api.pwnedpasswords.com/range/{hash[..5]}").GetAwaiter().GetResult();
            foreach (var line in lines.Split('\n'))
            {
                var parts = line.Trim().Split(':');
                if (parts.Length == 2 && string.Equals(parts[0], hash[5..], StringComparison.OrdinalIgnoreCase))
                    return int.TryParse(parts[1], out var count) && count > Math.Max(0, breachTolerance);
            }
            return false;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            return false;
        }
    }

    public AuthResultBase<InviteUserPasswordPolicyResult> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha, string ip)
    {
        var (user, error) = FindInvitedUser(linkCode);
        if (user == null)
            return new AuthResultBase<InviteUserPasswordPolicyResult>
            {
                Result = new InviteUserPasswordPolicyResult { ErrorCode = error, ErrorName = Base.Common.BusinessErrorCodes.Localize(error) }
            };

        var policy = UserSettingsStore.PasswordRules(_db, user.UserID);
        return new AuthResultBase<InviteUserPasswordPolicyResult>
        {
            Result = new InviteUserPasswordPolicyResult { UserName = user.Username ?? "", IsPeer = user.IsPeer, Policy = policy, PasswordPolicy = policy }
        };
    }

    /// <summary>Sets the invited user's first password; answers the user's id, or a negative code.</summary>
    public AuthResultBase<int> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha, string ip)
    {
        var (user, error) = FindInvitedUser(linkCode);
        if (user == null)
            return new AuthResultBase<int> { Result = error };
        if (!PasswordPolicyValidator.IsValid(UserSettingsStore.PasswordRules(_db, user.UserID), password, user.Username))
            return new AuthResultBase<int> { Result = ErrorPasswordPolicy };

        SetPassword(user, password);
        if (user.StatusID == (int)UserStatus.Invited || user.StatusID == (int)UserStatus.Pending)
            user.StatusID = (int)UserStatus.Active;
        _db.UserInvitations.RemoveRange(_db.UserInvitations.Where(i => i.UserId == user.UserID));
        _db.PeerInvitations.RemoveRange(_db.PeerInvitations.Where(i => i.UserId == user.UserID));
        _db.SaveChanges();
        _tasks.WriteInfo(AuditSource, "ChangePasswordByLinkCode", user.Username, $"The invited user set its password (from {ip}).");
        return new AuthResultBase<int> { Result = user.UserID };
    }

    /// <summary>The user that a user or peer invitation link names, or the error code of a link that names nobody.</summary>
    private (UsersEntity? User, int Error) FindInvitedUser(string linkCode)
    {
        if (string.IsNullOrWhiteSpace(linkCode))
            return (null, ErrorInviteCodeUnknown);

        var invite = _db.UserInvitations.Where(i => i.InviteCode == linkCode).Select(i => new { i.UserId, i.ExpiredCode }).FirstOrDefault()
            ?? _db.PeerInvitations.Where(i => i.InviteCode == linkCode).Select(i => new { i.UserId, i.ExpiredCode }).FirstOrDefault();
        if (invite == null)
            return (null, ErrorInviteCodeUnknown);
        if (invite.ExpiredCode is DateTime expires && expires < DateTime.UtcNow)
            return (null, ErrorInviteCodeExpired);

        var user = _db.Users.FirstOrDefault(u => u.UserID == invite.UserId);
        return user == null ? (null, ErrorInviteCodeUnknown) : (user, 0);
    }

    /// <summary>The captcha is asked of a restore for a user whose recent wrong passwords reached the captcha count.</summary>
    private bool PassesCaptcha(string? username, string? recaptcha, string? ip) =>
        !IsCaptchaRequiredFor(username) || VerifyRecaptcha(recaptcha, ip);

    private int RestoreCodeMinutes(int userId) =>
        GetStoredPolicy(userId) is { PolicyEnabled: true, ResetCodeLifeSpan: > 0 } policy ? policy.ResetCodeLifeSpan!.Value : DefaultRestoreCodeMinutes;

    private static RestoreState? ReadRestoreState(UsersEntity user)
    {
        if (string.IsNullOrEmpty(user.OneTimePasswordState))
            return null;
        try
        {
            return JsonSerializer.Deserialize<RestoreState>(user.OneTimePasswordState);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static void SaveRestoreState(UsersEntity user, RestoreState? state) =>
        user.OneTimePasswordState = state == null ? null : JsonSerializer.Serialize(state);

    private static bool HashEquals(string storedHash, string? value) =>
        !string.IsNullOrEmpty(value)
        && CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(storedHash), Encoding.ASCII.GetBytes(Sha256(value)));

    private static string MaskEmail(string email)
    {
        var at = email.IndexOf('@');
        if (at <= 1)
            return email;
        return email[0] + new string('*', Math.Max(1, at - 2)) + email[(at - 1)..];
    }
}
