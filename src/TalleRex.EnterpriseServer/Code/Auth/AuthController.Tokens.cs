using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.OAuth;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// JWT access tokens (HS256 under the administrator's JWT auth policy) with their refresh tokens, device agent tokens,
/// the OAuth token endpoint of automation clients, the Microsoft external sign-in, and the branding and chat beacon
/// settings that the sign-in pages read.
/// </summary>
public partial class AuthController
{
    /// <summary>DeviceInfo of the refresh tokens that a device agent holds (the other rows are JWT clients).</summary>
    private const string DeviceAgentDevice = "DeviceAgent";
    private const string JwtClientDevice = "JwtClient";
    /// <summary>GeneralAccessTokens.TokenType of an external sign-in whose identity waits for the portal to use it.</summary>
    private const int ExternalLoginSessionTokenType = 100;
    private const int ExternalLoginSessionMinutes = 10;

    private sealed record JwtPolicy(bool Enabled, string SecretKey, string Issuer, string Audience, int AccessMinutes, int RefreshDays);

    public JwtTokenResponse IssueJwtToken(JwtTokenRequest request, string ip)
    {
        var policy = GetJwtPolicy(_db);
        if (!policy.Enabled)
            return new JwtTokenResponse { ErrorMessage = "JWT authentication is not enabled." };

        var user = string.IsNullOrWhiteSpace(request?.Username) ? null : FindUser(request.Username);
        if (user == null || string.IsNullOrEmpty(user.Password))
            return new JwtTokenResponse { ErrorMessage = "Invalid user name or password." };

        var now = DateTime.UtcNow;
        var lockout = GetLockoutRules(user.UserID);
        if (ReleaseExpiredLock(user, lockout, now))
            _db.SaveChanges();
        if (user.LoginStatusID == (int)UserLoginStatus.LockedOut)
            return new JwtTokenResponse { ErrorMessage = "The account is locked." };
        if (!CryptoUtils.VerifyPassword(request!.Password ?? "", user.Password, user.Salt))
        {
            FailPassword(user, lockout, ip, now);
            return new JwtTokenResponse { ErrorMessage = "Invalid user name or password." };
        }
        if (user.LoginStatusID == (int)UserLoginStatus.Disabled || !IsActiveStatus(user.StatusID))
            return new JwtTokenResponse { ErrorMessage = "The account is not active." };

        user.FailedLogins = 0;
        user.FailedLoginUtc = null;
        user.LastLoginDate = now;
        return IssueTokenPair(user, policy, JwtClientDevice, ip);
    }

    public JwtTokenResponse RefreshJwtToken(string refreshToken, string ip)
    {
        var policy = GetJwtPolicy(_db);
        if (!policy.Enabled)
            return new JwtTokenResponse { ErrorMessage = "JWT authentication is not enabled." };

        var row = RedeemRefreshToken(refreshToken, JwtClientDevice);
        if (row == null || !IsUsable(row.User))
            return new JwtTokenResponse { ErrorMessage = "The refresh token is not valid." };
        return IssueTokenPair(row.User, policy, JwtClientDevice, ip);
    }

    public bool RevokeJwtRefreshToken(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var rows = _db.UserJwtRefreshTokens.Where(t => t.UserId == userId && !t.IsRevoked).ToList();
        foreach (var row in rows)
            Revoke(row);
        _db.SaveChanges();
        return rows.Count > 0;
    }

    public JwtAuthResult GenerateRefreshTokenForUser(string userName)
    {
        var user = string.IsNullOrWhiteSpace(userName) ? null : FindUser(userName);
        if (!IsUsable(user))
            return new JwtAuthResult { Result = JwtAuthResultCode.Failed, ErrorMessage = "The user does not exist or may not sign in." };

        var (token, expires) = AddRefreshToken(user!, GetJwtPolicy(_db).RefreshDays, DeviceAgentDevice, "");
        _db.SaveChanges();
        return new JwtAuthResult { Result = JwtAuthResultCode.Successful, Username = user!.Username, RefreshToken = token, RefreshTokenExpires = expires };
    }

    public JwtAuthResult RefreshDeviceAgentToken(string refreshToken, string ip)
    {
        var row = RedeemRefreshToken(refreshToken, DeviceAgentDevice);
        if (row == null || !IsUsable(row.User))
            return new JwtAuthResult { Result = JwtAuthResultCode.Failed, ErrorMessage = "The refresh token is not valid." };

        var (token, expires) = AddRefreshToken(row.User, GetJwtPolicy(_db).RefreshDays, DeviceAgentDevice, ip);
        _db.SaveChanges();
        return new JwtAuthResult { Result = JwtAuthResultCode.Successful, Username = row.User.Username, RefreshToken = token, RefreshTokenExpires = expires };
    }

    /// <summary>
    /// OAuth token endpoint of the automation connectors: the client proves itself by its id and secret (the connector's
    /// ClientSecretHash, SHA-256 of the secret in hex or Base64), then a refresh token of the JWT store is redeemed for a
    /// new pair: the authorization code that the sign-in page's redirect carries (one of those tokens, made by
    /// AutomationController.CreateRedirectUri) or a refresh token.
    /// </summary>
    public Task<Result<AuthTokenResponse>> Token(string grantType, string clientId, string clientSecret, string redirectUri, string code, string refreshToken)
    {
        var connector = _db.AutomationConnectors.FirstOrDefault(c => c.ClientId == clientId);
        if (connector == null || connector.IsActive != true || !SecretMatches(connector.ClientSecretHash, clientSecret))
            return Task.FromResult(Fail("invalid_client", "The client id or secret is wrong.", ResultErrorType.NotAuthorized));
        if (grantType != "refresh_token" && grantType != "authorization_code")
            return Task.FromResult(Fail("unsupported_grant_type", $"The grant type '{grantType}' is not supported.", ResultErrorType.Validation));

        var policy = GetJwtPolicy(_db);
        if (!policy.Enabled)
            return Task.FromResult(Fail("invalid_request", "JWT authentication is not enabled.", ResultErrorType.BusinessRule));
        var row = RedeemRefreshToken(grantType == "authorization_code" ? code : refreshToken, JwtClientDevice);
        if (row == null || !IsUsable(row.User))
            return Task.FromResult(Fail("invalid_grant", "The refresh token is not valid.", ResultErrorType.NotAuthorized));

        var pair = IssueTokenPair(row.User, policy, JwtClientDevice, "");
        return Task.FromResult(new Result<AuthTokenResponse>
        {
            IsSuccess = true,
            Value = new AuthTokenResponse
            {
                AccessToken = pair.AccessToken!,
                TokenType = "Bearer",
                ExpiresIn = (int)(pair.AccessTokenExpires - DateTime.UtcNow).TotalSeconds,
                RefreshToken = pair.RefreshToken!
            }
        });
    }

    private static Result<AuthTokenResponse> Fail(string name, string description, ResultErrorType type) =>
        new() { IsSuccess = false, Errors = [new ResultError { Name = name, Description = description, Type = type }] };

    private static bool SecretMatches(string storedHash, string? secret)
    {
        if (string.IsNullOrEmpty(storedHash) || string.IsNullOrEmpty(secret))
            return false;
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(secret));
        return string.Equals(storedHash, Convert.ToHexString(hash), StringComparison.OrdinalIgnoreCase)
            || storedHash == Convert.ToBase64String(hash);
    }

    /// <summary>The key that signs the access tokens while the JWT policy is enabled; null while it is not.</summary>
    public static string? JwtSigningKey(EnterpriseServerContext db) => GetJwtPolicy(db) is { Enabled: true } policy ? policy.SecretKey : null;

    private static JwtPolicy GetJwtPolicy(EnterpriseServerContext db)
    {
        var s = UserSettingsStore.Load(db, MigrationManager.AdministratorUserId, UserSettings.JWT_AUTH_POLICY);
        var secret = s?[UserSettings.JWT_AUTH_POLICY_SECRET_KEY] ?? "";
        return new JwtPolicy(
            s?.GetBool(UserSettings.JWT_AUTH_POLICY_ENABLED) == true && secret.Length > 0,
            secret,
            s?[UserSettings.JWT_AUTH_POLICY_ISSUER] ?? "TalleRex.EnterpriseServer",
            s?[UserSettings.JWT_AUTH_POLICY_AUDIENCE] ?? "TalleRex.Clients",
            int.TryParse(s?[UserSettings.JWT_AUTH_POLICY_ACCESS_TOKEN_EXPIRATION_MINUTES], out var minutes) && minutes > 0 ? minutes : 60,
            int.TryParse(s?[UserSettings.JWT_AUTH_POLICY_REFRESH_TOKEN_EXPIRATION_DAYS], out var days) && days > 0 ? days : 7);
    }

    private JwtTokenResponse IssueTokenPair(UsersEntity user, JwtPolicy policy, string device, string ip)
    {
        var now = DateTime.UtcNow;
        var accessExpires = now.AddMinutes(policy.AccessMinutes);
        var (refresh, refreshExpires) = AddRefreshToken(user, policy.RefreshDays, device, ip);
        _db.SaveChanges();
        return new JwtTokenResponse
        {
            Success = true,
            AccessToken = CreateJwt(user, policy, now, accessExpires),
            AccessTokenExpires = accessExpires,
            RefreshToken = refresh,
            RefreshTokenExpires = refreshExpires
        };
    }

    private static string CreateJwt(UsersEntity user, JwtPolicy policy, DateTime now, DateTime expires)
    {
        static string B64(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        var header = B64(JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["alg"] = "HS256", ["typ"] = "JWT" }));
        var payload = B64(JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object?>
        {
            ["sub"] = user.UserID.ToString(),
            ["unique_name"] = user.Username,
            ["role"] = ((UserRole)user.RoleID).ToString(),
            ["effectiveuserid"] = (user.IsPeer && user.OwnerID.HasValue ? user.OwnerID.Value : user.UserID).ToString(),
            ["iss"] = policy.Issuer,
            ["aud"] = policy.Audience,
            ["iat"] = new DateTimeOffset(now).ToUnixTimeSeconds(),
            ["nbf"] = new DateTimeOffset(now).ToUnixTimeSeconds(),
            ["exp"] = new DateTimeOffset(expires).ToUnixTimeSeconds(),
            ["jti"] = Guid.NewGuid().ToString("N")
        }));
        var signature = B64(HMACSHA256.HashData(Encoding.UTF8.GetBytes(policy.SecretKey), Encoding.ASCII.GetBytes($"{header}.{payload}")));
        return $"{header}.{payload}.{signature}";
    }

    /// <summary>A refresh token is "row id.secret": the row keeps the salted hash of the secret only.</summary>
    private (string Token, DateTime Expires) AddRefreshToken(UsersEntity user, int days, string device, string ip)
    {
        var secret = NewToken();
        var salt = CryptoUtils.NewSalt();
        var row = new UserJwtRefreshTokensEntity
        {
            UserId = user.UserID,
            TokenHash = CryptoUtils.HashPassword(secret, salt),
            TokenSalt = salt,
            DeviceInfo = device,
            IpAddress = ip ?? "",
            CreatedAt = DateTime.UtcNow,
            ExpiresAt = DateTime.UtcNow.AddDays(days)
        };
        _db.UserJwtRefreshTokens.Add(row);
        _db.SaveChanges();
        return ($"{row.Id}.{secret}", row.ExpiresAt);
    }

    /// <summary>The live row of the token, revoked on the way (a refresh token is good for one use).</summary>
    private UserJwtRefreshTokensEntity? RedeemRefreshToken(string? token, string device)
    {
        var dot = token?.IndexOf('.') ?? -1;
        if (dot <= 0 || !int.TryParse(token![..dot], out var id))
            return null;
        var row = _db.UserJwtRefreshTokens.Where(t => t.Id == id).Select(t => t).FirstOrDefault();
        if (row == null || row.IsRevoked || row.ExpiresAt < DateTime.UtcNow || row.DeviceInfo != device
            || !CryptoUtils.VerifyPassword(token[(dot + 1)..], row.TokenHash, row.TokenSalt))
            return null;
        row.User = _db.Users.First(u => u.UserID == row.UserId);
        Revoke(row);
        return row;
    }

    private static void Revoke(UserJwtRefreshTokensEntity row)
    {
        row.IsRevoked = true;
        row.RevokedAt = DateTime.UtcNow;
    }

    private static bool IsUsable(UsersEntity? user) =>
        user != null && IsActiveStatus(user.StatusID) && (user.LoginStatusID ?? 0) == (int)UserLoginStatus.Enabled;

    #region External login (Microsoft Entra ID)

    /// <summary>The Microsoft sign-in settings of a destination: the administrator's group that the external login policy page saves for it.</summary>
    private UserSettings ExternalLoginSettings(ExternalLoginDest destination) =>
        UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, destination.GetUserSettingsName()) ?? new UserSettings();

    public bool IsExternalLoginEnabled(ExternalLoginDest destination, ExternalLoginType externalLoginType)
    {
        if (externalLoginType != ExternalLoginType.AzureADOAuth)
            return false;
        var s = ExternalLoginSettings(destination);
        return s.GetBool(UserSettings.EXTERNAL_LOGIN_MS_ENABLED) && !string.IsNullOrEmpty(s[UserSettings.EXTERNAL_LOGIN_MS_CLIENT_ID]);
    }

    public string GetExternalLoginChallengeUrl(ExternalLoginDest destination, ExternalLoginType externalLoginType)
    {
        if (!IsExternalLoginEnabled(destination, externalLoginType))
            throw new InvalidOperationException("The Microsoft sign-in is not enabled.");
        var s = ExternalLoginSettings(destination);
        return $"{Authority(s)}/oauth2/v2.0/authorize?client_id={Uri.EscapeDataString(s[UserSettings.EXTERNAL_LOGIN_MS_CLIENT_ID])}"
            + $"&response_type=code&response_mode=query&scope={Uri.EscapeDataString("openid profile email")}"
            + $"&redirect_uri={Uri.EscapeDataString(s[UserSettings.EXTERNAL_LOGIN_MS_REDIRECT_URL] ?? "")}&state={destination}";
    }

    public string? GetExternalLoginLogoutUrl(ExternalLoginType externalLoginType) =>
        externalLoginType == ExternalLoginType.AzureADOAuth && IsExternalLoginEnabled(ExternalLoginDest.WebPortal, externalLoginType)
            ? $"{Authority(ExternalLoginSettings(ExternalLoginDest.WebPortal))}/oauth2/v2.0/logout"
            : null;

    /// <summary>Signs in the panel user (or offers the users) that the Microsoft identity of the callback is tied to.</summary>
    public ExternalAuthResult ExternalLogin(ExternalLoginDest dest, ExternalLoginType type, KeyValue[] args)
    {
        var identity = RedeemExternalCode(dest, type, args);
        if (identity == null)
            return new ExternalAuthResult { Result = ExternalAuthResultCode.Error, LoginType = type };

        var userIds = _db.UsersExternalLogins.Where(l => l.Type == (int)type && l.Identity == identity).Select(l => l.UserId).ToList();
        var users = _db.Users.Where(u => userIds.Contains(u.UserID)).ToList().Where(IsUsable).ToList();
        if (users.Count == 0)
            return new ExternalAuthResult { Result = ExternalAuthResultCode.NotAssociated, Identity = identity, LoginType = type };
        if (users.Count > 1)
            return new ExternalAuthResult
            {
                Result = ExternalAuthResultCode.SelectPeer, Identity = identity, LoginType = type,
                Peers = users.Select(u => new ExternalAuthResultPeer { UserId = u.UserID, UserName = u.Username, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email }).ToArray()
            };

        var user = users[0];
        user.LastLoginDate = DateTime.UtcNow;
        var token = IssueAuthToken(user, DateTime.UtcNow);
        _db.SaveChanges();
        return new ExternalAuthResult
        {
            Result = ExternalAuthResultCode.Success, UserName = user.Username, Identity = identity, LoginType = type, AuthToken = token,
            LogoutUrl = GetExternalLoginLogoutUrl(type)
        };
    }

    /// <summary>Keeps the Microsoft identity of the callback for a few minutes under a new id that the portal's cookie holds.</summary>
    public string SaveExternalLoginIdentitySession(ExternalLoginDest dest, ExternalLoginType type, KeyValue[] args)
    {
        var identity = RedeemExternalCode(dest, type, args) ?? throw new InvalidOperationException("The external sign-in gave no identity.");
        var id = Guid.NewGuid();
        _db.GeneralAccessTokens.Add(new GeneralAccessTokensEntity
        {
            AccessTokenGuid = id,
            TokenType = ExternalLoginSessionTokenType,
            CreatedDate = DateTime.UtcNow,
            ExpirationDate = DateTime.UtcNow.AddMinutes(ExternalLoginSessionMinutes),
            TokenData = JsonSerializer.Serialize(new { Type = (int)type, Dest = (int)dest, Identity = identity })
        });
        _db.SaveChanges();
        return id.ToString();
    }

    /// <summary>
    /// Trades the callback's authorization code for tokens at Microsoft's token endpoint and answers the identity (the
    /// object id) of the id_token, which comes straight from that endpoint over TLS.
    /// </summary>
    private string? RedeemExternalCode(ExternalLoginDest dest, ExternalLoginType type, KeyValue[] args)
    {
        var code = args?.FirstOrDefault(a => a.Key == "code")?.Value;
        if (string.IsNullOrEmpty(code) || !IsExternalLoginEnabled(dest, type))
            return null;

        var s = ExternalLoginSettings(dest);
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = s[UserSettings.EXTERNAL_LOGIN_MS_CLIENT_ID],
            ["client_secret"] = s[UserSettings.EXTERNAL_LOGIN_MS_CLIENT_SECRET] ?? "",
            ["grant_type"] = "authorization_code",
            ["code"] = code,
            ["redirect_uri"] = s[UserSettings.EXTERNAL_LOGIN_MS_REDIRECT_URL] ?? "",
            ["scope"] = "openid profile email"
        });
        try
        {
            using var answer = http.PostAsync($"{Authority(s)}/oauth2/v2.0/token", form).GetAwaiter().GetResult();
            using var json = JsonDocument.Parse(answer.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            if (!answer.IsSuccessStatusCode || !json.RootElement.TryGetProperty("id_token", out var idToken))
                return null;
            var payload = idToken.GetString()!.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var claims = JsonDocument.Parse(Convert.FromBase64String(payload));
            return claims.RootElement.TryGetProperty("oid", out var oid) ? oid.GetString() : null;
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }

    private static string Authority(UserSettings s) =>
        $"https://login.microsoftonline.com/{Uri.EscapeDataString(s[UserSettings.EXTERNAL_LOGIN_MS_TENANT_ID] ?? "common")}";

    #endregion

    #region Branding and chat

    /// <summary>The administrator's branding, which the pages show before anyone signs in.</summary>
    public UserSettings GetBrandingPolicy() =>
        UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.BRANDING_POLICY) ?? new UserSettings();

    /// <summary>
    /// The chat beacon's script tag with the signed-in user's values set under the site variable names that the chat
    /// beacon policy gives; nothing when the chat is off.
    /// </summary>
    public string GenerateChatBeaconIntegrationScript(UserInfo userInfo)
    {
        var s = UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.CHAT_BEACON_POLICY);
        if (s == null || !s.GetBool(UserSettings.CHAT_BEACON_POLICY_CHAT_ENABLED))
            return null!;
        return ChatBeaconScript(s, userInfo == null ? [] : new Dictionary<string, string?>
        {
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_USERNAME] = userInfo.Username,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_LOGIN_NAME] = userInfo.Username,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_FULL_NAME] = userInfo.GetFullName(),
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_DISPLAY_NAME] = userInfo.GetFullName(),
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_EMAIL] = userInfo.Email,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_PHONE] = userInfo.PrimaryPhone,
            [UserSettings.CHAT_BEACON_POLICY_SITE_VARIABLE_ACCOUNT_NAME] = userInfo.CompanyName
        });
    }

    internal static string ChatBeaconScript(UserSettings policy, Dictionary<string, string?> values)
    {
        var script = new StringBuilder(policy[UserSettings.CHAT_BEACON_POLICY_INTEGRATION_SCRIPT_TAG] ?? "");
        var assignments = values
            .Select(v => (Name: policy[v.Key], v.Value))
            .Where(v => !string.IsNullOrWhiteSpace(v.Name) && v.Value != null)
            .Select(v => $"window[{JsonSerializer.Serialize(v.Name)}] = {JsonSerializer.Serialize(v.Value)};")
            .ToList();
        if (assignments.Count > 0)
            script.Append("<script>").Append(string.Join("", assignments)).Append("</script>");
        return script.ToString();
    }

    #endregion
}
