using System.Net;
using System.Net.Http;
using System.Text.Json;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The OAuth sign-in of the system mailbox. The client id, tenant and account stand in the SmtpSettings group that the
/// settings page writes; the client secret too (the page keeps it through UseExistingKeys), while the refresh token
/// has a group of its own, which no page save replaces.
/// </summary>
public class SmtpSettingsController : ISmtpSettingsController
{
    internal const string RefreshTokenKey = "SmtpRefreshToken";
    internal const string RefreshTokenSettingsName = "SmtpRefreshTokenSettings";

    /// <summary>SystemSettingsEmailType.OAuth2GmailSettings, as the settings page stores the type (a number).</summary>
    private const int GmailType = 6;

    private readonly SystemController _system;
    private readonly SecurityContext _security;
    private readonly IHttpClientFactory? _httpClientFactory;

    public SmtpSettingsController(Data.Entity.EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _system = new SystemController(db, security, services);
        _security = security;
        _httpClientFactory = services.GetService(typeof(IHttpClientFactory)) as IHttpClientFactory;
    }

    /// <summary>A refresh token counts only for the account that the SMTP settings name now.</summary>
    public bool HasSmtpRefreshToken()
    {
        var account = _system.Value(SystemSettings.SmtpSettings, SystemSettings.SmtpRefreshTokenAccountName);
        return !string.IsNullOrEmpty(_system.Value(RefreshTokenSettingsName, RefreshTokenKey))
            && string.Equals(_system.Value(RefreshTokenSettingsName, SystemSettings.SmtpRefreshTokenAccountName), account, StringComparison.OrdinalIgnoreCase);
    }

    public void SaveSmtpRefreshToken(string accountName, string refreshToken)
    {
        RequireAdministrator();
        StoreRefreshToken(accountName, refreshToken);
    }

    /// <summary>Redeems the stored refresh token at the provider; a token it refuses is dropped.</summary>
    public async Task<bool> CheckSmtpRefreshToken()
    {
        var refreshToken = _system.Value(RefreshTokenSettingsName, RefreshTokenKey);
        if (string.IsNullOrEmpty(refreshToken))
            return false;

        var answer = await RequestToken(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["refresh_token"] = refreshToken,
        });
        if (answer == null)
            return false;
        if (answer.Value.TryGetProperty("refresh_token", out var renewed) && renewed.GetString() is { Length: > 0 } token)
            StoreRefreshToken(_system.Value(RefreshTokenSettingsName, SystemSettings.SmtpRefreshTokenAccountName), token);
        return true;
    }

    public void SaveSmtpClientSecret(string secret, string clientId)
    {
        RequireAdministrator();
        _system.WriteValue(SystemSettings.SmtpSettings, SystemSettings.SmtpAppClientSecret, string.IsNullOrEmpty(secret) ? null : secret);
        if (!string.IsNullOrEmpty(clientId))
            _system.WriteValue(SystemSettings.SmtpSettings, SystemSettings.SmtpAppClientId, clientId);
    }

    public bool HasSmtpClientSecret() =>
        !string.IsNullOrEmpty(_system.Value(SystemSettings.SmtpSettings, SystemSettings.SmtpAppClientSecret));

    /// <summary>
    /// Trades the code that the provider's sign-in page sent back for a refresh token of the account that the SMTP
    /// settings name.
    /// </summary>
    public async Task<bool> CompleteSmtpAuthorization(string authorizationCode, string redirectUri)
    {
        if (string.IsNullOrEmpty(authorizationCode))
            return false;
        var answer = await RequestToken(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["code"] = authorizationCode,
            ["redirect_uri"] = redirectUri ?? string.Empty,
        });
        if (answer == null || !answer.Value.TryGetProperty("refresh_token", out var token) || string.IsNullOrEmpty(token.GetString()))
            return false;

        StoreRefreshToken(_system.Value(SystemSettings.SmtpSettings, SystemSettings.SmtpRefreshTokenAccountName), token.GetString());
        return true;
    }

    private void StoreRefreshToken(string accountName, string refreshToken)
    {
        _system.WriteValue(RefreshTokenSettingsName, RefreshTokenKey, string.IsNullOrEmpty(refreshToken) ? null : refreshToken);
        _system.WriteValue(RefreshTokenSettingsName, SystemSettings.SmtpRefreshTokenAccountName, accountName ?? string.Empty);
        if (!string.IsNullOrEmpty(accountName))
            _system.WriteValue(SystemSettings.SmtpSettings, SystemSettings.SmtpRefreshTokenAccountName, accountName);
    }

    /// <summary>
    /// Posts to the token endpoint of the provider that the SMTP settings' type names (Microsoft's for the tenant, or
    /// Google's), through the system proxy; null when the provider refuses or can't be reached.
    /// </summary>
    private async Task<JsonElement?> RequestToken(Dictionary<string, string> form)
    {
        var smtp = _system.GetSystemSettingsActive(SystemSettings.SmtpSettings, true);
        var clientId = smtp[SystemSettings.SmtpAppClientId];
        if (string.IsNullOrEmpty(clientId))
            return null;

        var gmail = smtp.GetValueOrDefault(SystemSettings.SmtpEmailSettingsType, -1) == GmailType;
        var tenant = smtp[SystemSettings.SmtpAppTenantId];
        if (!gmail && string.IsNullOrEmpty(tenant))
            return null;
        var endpoint = gmail
            ? "https://oauth2.googleapis.com/token"
            : $"https://login.microsoftonline.com/{Uri.EscapeDataString(tenant)}/oauth2/v2.0/token";

        form["client_id"] = clientId;
        if (smtp[SystemSettings.SmtpAppClientSecret] is { Length: > 0 } secret)
            form["client_secret"] = secret;
        if (!gmail)
            form["scope"] = "email openid offline_access https://outlook.office.com/.default";

        try
        {
            using var client = CreateClient();
            using var response = await client.PostAsync(endpoint, new FormUrlEncodedContent(form));
            if (!response.IsSuccessStatusCode)
                return null;
            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            return json.RootElement.Clone();
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException)
        {
            return null;
        }
    }

    private HttpClient CreateClient()
    {
        var proxy = _system.GetSystemSettingsActive("ProxySettings", true);
        if (bool.TryParse(proxy["Enabled"], out var enabled) && enabled && !string.IsNullOrEmpty(proxy["Address"]))
        {
            var webProxy = new WebProxy(proxy["Address"]);
            if (bool.TryParse(proxy["UseCredentials"], out var useCredentials) && useCredentials)
                webProxy.Credentials = new NetworkCredential(proxy["UserName"], proxy["Password"]);
            return new HttpClient(new HttpClientHandler { Proxy = webProxy, UseProxy = true }) { Timeout = TimeSpan.FromSeconds(30) };
        }
        return _httpClientFactory?.CreateClient() ?? new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    }

    private void RequireAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may change the SMTP sign-in.");
    }
}
