using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// Sign-in of the WebDAV portal, whose users are organization accounts (ExchangeAccounts) named by their user principal
/// name or e-mail. The directory that holds their passwords is reached through a provider, which this layer has no
/// part of; an account linked to a panel peer (PeerId) signs in with that peer's password, through the WebPortal's
/// sign-in and its lock-out, captcha, second-factor and restore rules.
/// </summary>
public class WebDavAuthController : IWebDavAuthController
{
    private readonly EnterpriseServerContext _db;
    private readonly IAuthController _auth;

    public WebDavAuthController(EnterpriseServerContext db, IAuthController auth)
    {
        _db = db;
        _auth = auth;
    }

    public ExternalAuthResult ExternalLogin(ExternalLoginType type, KeyValue[] args) =>
        _auth.ExternalLogin(ExternalLoginDest.WebDAV, type, args);

    public WebDavAuthResult Login(WebDavAuthLogin data)
    {
        var (account, peerName) = FindAccount(data?.Login);
        if (account == null || peerName == null)
            return new WebDavAuthResult { Result = WebDavAuthResultCode.InvalidLoginPassword };

        var result = _auth.Login(new AuthLogin
        {
            Login = peerName,
            Password = data!.Password,
            IsExternal = data.IsExternal,
            TwoFactorCode = data.TwoFactorCode,
            TwoFactorProvider = data.TwoFactorProvider,
            Recaptcha = data.Recaptcha,
            ExternalLoginType = data.ExternalLoginType,
            Ip = data.Ip
        });

        var code = result.Result switch
        {
            AuthResultCode.Success or AuthResultCode.OldPasswordExpired => WebDavAuthResultCode.Ok,
            AuthResultCode.TwoFactorRequired => WebDavAuthResultCode.TwoFactorRequired,
            AuthResultCode.InvalidTwoFactor => WebDavAuthResultCode.InvalidTwoFactor,
            AuthResultCode.InvalidRecaprcha => WebDavAuthResultCode.InvalidRecaprcha,
            AuthResultCode.AuthenticatorOtpNotSetup => WebDavAuthResultCode.AuthenticatorOtpNotSetup,
            _ => WebDavAuthResultCode.InvalidLoginPassword
        };
        var current = result.TwoFactorProviders?.FirstOrDefault() ?? TwoFactorProvider.None;
        return new WebDavAuthResult
        {
            Result = code,
            UserName = data.Login,
            AuthToken = code == WebDavAuthResultCode.Ok ? result.AuthToken : null,
            TwoFactorProviders = result.TwoFactorProviders?.ToArray(),
            CurrentTwoFactorProvider = current.ToString(),
            IsRecaptchaRequired = result.IsRecaptchaRequired,
            AccountId = code == WebDavAuthResultCode.Ok ? account.AccountID : 0,
            OrgItemId = code == WebDavAuthResultCode.Ok ? account.ItemID : 0,
            Email = account.PrimaryEmailAddress,
            DisplayName = account.DisplayName
        };
    }

    public AuthResultBase<UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip) =>
        _auth.GetPasswordPolicy(PeerName(username), code, recaptcha, ip);

    /// <summary>The policy of the peer that the account is linked to; the administrator's where it has none.</summary>
    public UserPasswordPolicy GetPasswordPolicyForAuthenticatedUser(int itemId)
    {
        var peerId = _db.ExchangeAccounts.Where(a => a.AccountID == itemId).Select(a => a.PeerId).FirstOrDefault();
        return UserSettingsStore.PasswordRules(_db, peerId ?? MigrationManager.AdministratorUserId);
    }

    public AuthResultBase<ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip) =>
        _auth.ReissuePasswordRestoreCode(PeerName(username), code, recaptcha, ip);

    public AuthResultBase<RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip) =>
        _auth.RestorePassword(PeerName(username), code, password, recaptcha, ip);

    public AuthResultBase<bool> SendPasswordRestoreCode(string username, UserPasswordRestoreType type, string recaptcha, string ip) =>
        _auth.SendPasswordRestoreCode(PeerName(username), type, recaptcha, ip);

    public AuthResultBase<UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip) =>
        _auth.GetPasswordRestoreTypes(PeerName(username), recaptcha, ip);

    /// <summary>The chat beacon of the WebDAV portal, when the chat beacon policy turns it on there.</summary>
    public string? GenerateChatBeaconIntegrationScriptWebDavPortal(WebDavLoginUserInfo userInfo)
    {
        var s = UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.CHAT_BEACON_POLICY);
        if (s == null || !s.GetBool(UserSettings.CHAT_BEACON_POLICY_CHAT_ENABLED) || !s.GetBool(UserSettings.CHAT_BEACON_POLICY_WEB_DAV_PORTAL))
            return null;
        return AuthController.ChatBeaconScript(s, userInfo == null ? [] : new Dictionary<string, string?>
        {
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_LOGIN_NAME] = userInfo.LoginName,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_USERNAME] = userInfo.LoginName,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_EMAIL] = userInfo.LoginName,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_ACCOUNT_NAME] = userInfo.AccountName,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_DISPLAY_NAME] = userInfo.DisplayName,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_FULL_NAME] = userInfo.DisplayName
        });
    }

    /// <summary>The account that the login names (user principal name or primary e-mail) and the user name of its peer.</summary>
    private (ExchangeAccountsEntity? Account, string? PeerName) FindAccount(string? login)
    {
        if (string.IsNullOrWhiteSpace(login))
            return (null, null);
        var lower = login.Trim().ToLower();
        var account = _db.ExchangeAccounts.FirstOrDefault(a =>
            (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == lower)
            || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower));
        var peerName = account?.PeerId is int peerId
            ? _db.Users.Where(u => u.UserID == peerId).Select(u => u.Username).FirstOrDefault()
            : null;
        return (account, peerName);
    }

    /// <summary>The restore members take the peer's name; a login that names no linked account is passed as it is.</summary>
    private string PeerName(string username) => FindAccount(username).PeerName ?? username;
}
