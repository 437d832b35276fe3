using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Azure Information Protection of the partner: its application's client id and secret and the refresh token of the
/// account that authorized it, kept in the "AipSettings" system settings (administrators only); the partner's labels
/// come from Microsoft Graph with that token. A tenant's sensitivity labels are the provider's work.
/// </summary>
public class AzureInformationProtectionController : MicrosoftOnlineSatelliteBase, IAzureInformationProtectionController
{
    internal const string AipSettingsName = "AipSettings";
    internal const string ClientIdKey = "ClientId";
    internal const string ClientSecretKey = "ClientSecret";
    internal const string RefreshTokenKey = "RefreshToken";
    internal const string AccountNameKey = "AccountName";
    internal const string VerifiedKey = "Verified";

    /// <summary>Microsoft's identity platform and Graph: fixed addresses, so these jobs run to these requests.</summary>
    internal const string TokenUrl = "https://login.microsoftonline.com/common/oauth2/v2.0/token";
    internal const string LabelsUrl = "https://graph.microsoft.com/beta/security/informationProtection/sensitivityLabels";
    internal const string Scope = "offline_access https://graph.microsoft.com/InformationProtectionPolicy.Read";

    private readonly System.ISystemController _system;

    public AzureInformationProtectionController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        System.ISystemController system) : base(db, security, orgs)
    {
        _system = system;
    }

    private SystemSettings Settings()
    {
        if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages Azure Information Protection.");
        return _system.GetSystemSettings(AipSettingsName) ?? new SystemSettings();
    }

    private void Save(SystemSettings settings) => _system.SetSystemSettings(AipSettingsName, settings);

    public bool HasAipRefreshToken() => !string.IsNullOrEmpty(Settings()[RefreshTokenKey]);

    public void SaveAipRefreshToken(string accountName, string refreshToken)
    {
        var settings = Settings();
        settings[AccountNameKey] = accountName ?? "";
        settings[RefreshTokenKey] = refreshToken ?? "";
        settings[VerifiedKey] = "false";
        Save(settings);
    }

    /// <summary>The kept token is redeemed; a new one given back replaces it, a refusal marks it unverified.</summary>
    public bool CheckAipRefreshToken()
    {
        var settings = Settings();
        var verified = RedeemRefreshToken(settings) != null;
        settings[VerifiedKey] = verified ? "true" : "false";
        Save(settings);
        return verified;
    }

    public void SaveAipClientSecret(string secret, string clientId)
    {
        if (string.IsNullOrWhiteSpace(secret) || string.IsNullOrWhiteSpace(clientId))
            throw new ArgumentException("The application's client id and secret are required.");
        var settings = Settings();
        settings[ClientIdKey] = clientId.Trim();
        settings[ClientSecretKey] = secret.Trim();
        Save(settings);
    }

    public bool HasAipClientSecret()
    {
        var settings = Settings();
        return !string.IsNullOrEmpty(settings[ClientIdKey]) && !string.IsNullOrEmpty(settings[ClientSecretKey]);
    }

    /// <summary>The code of the consent page is exchanged for the tokens; the refresh token is kept.</summary>
    public async Task<bool> CompleteAipAuthorization(string authorizationCode, string redirectUri)
    {
        var settings = Settings();
        if (string.IsNullOrEmpty(authorizationCode) || string.IsNullOrEmpty(settings[ClientIdKey]))
            return false;
        var tokens = await Token(settings, new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["code"] = authorizationCode,
            ["redirect_uri"] = redirectUri ?? "",
        });
        if (tokens?.RefreshToken == null)
            return false;
        settings[RefreshTokenKey] = tokens.RefreshToken;
        settings[VerifiedKey] = "true";
        Save(settings);
        return true;
    }

    /// <summary>The partner's labels, each with the name of its parent label.</summary>
    public AipLabel[] GetSensitivityLabels(int userId)
    {
        Security.CheckUserAccess(Db, userId);
        var settings = _system.GetSystemSettings(AipSettingsName) ?? new SystemSettings();
        var access = RedeemRefreshToken(settings) ?? throw new InvalidOperationException("Azure Information Protection is not authorized.");
        Save(settings);
        using var http = new HttpClient();
        using var request = new HttpRequestMessage(HttpMethod.Get, LabelsUrl);
        request.Headers.Authorization = new global::System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", access);
        using var response = http.Send(request);
        response.EnsureSuccessStatusCode();
        using var json = JsonDocument.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        var labels = new List<AipLabel>();
        void Add(JsonElement label, string? parent)
        {
            var name = label.TryGetProperty("name", out var n) ? n.GetString() : null;
            labels.Add(new AipLabel { Id = label.GetProperty("id").GetString()!, Name = name!, ParentName = parent! });
            if (label.TryGetProperty("sublabels", out var subs) && subs.ValueKind == JsonValueKind.Array)
                foreach (var sub in subs.EnumerateArray())
                    Add(sub, name);
        }
        if (json.RootElement.TryGetProperty("value", out var value))
            foreach (var label in value.EnumerateArray())
                Add(label, null);
        return labels.ToArray();
    }

    public TenantSensitivityLabel[] GetTenantSensitivityLabels(int itemId) =>
        Proxy(itemId).GetTenantSensitivityLabels(O365Settings(itemId)) ?? [];

    public SensitivityLabelDeploymentResult DeployDefaultSensitivityLabels(int itemId, SensitivityLabelDefinition[] labels, string policyName)
    {
        if (labels == null || labels.Length == 0)
            throw new ArgumentException("At least one label is deployed.", nameof(labels));
        if (string.IsNullOrWhiteSpace(policyName))
            throw new ArgumentException("A policy name is required.", nameof(policyName));
        var settings = O365Settings(itemId);
        return Proxy(itemId).DeployDefaultSensitivityLabels(settings, settings.TenantDefaultDomain, labels, policyName.Trim());
    }

    public SensitivityLabelComplianceStatus CheckSensitivityLabelCompliance(int itemId, string[] expectedLabelNames) =>
        Proxy(itemId).CheckSensitivityLabelCompliance(O365Settings(itemId), expectedLabelNames ?? []);

    private sealed class Tokens
    {
        public string? AccessToken { get; init; }
        public string? RefreshToken { get; init; }
    }

    /// <summary>An access token for the kept refresh token (the new refresh token replaces it in the settings); null on a refusal.</summary>
    private string? RedeemRefreshToken(SystemSettings settings)
    {
        if (string.IsNullOrEmpty(settings[RefreshTokenKey]) || string.IsNullOrEmpty(settings[ClientIdKey]))
            return null;
        var tokens = Token(settings, new Dictionary<string, string> { ["grant_type"] = "refresh_token", ["refresh_token"] = settings[RefreshTokenKey] })
            .GetAwaiter().GetResult();
        if (tokens?.AccessToken == null)
            return null;
        if (!string.IsNullOrEmpty(tokens.RefreshToken))
            settings[RefreshTokenKey] = tokens.RefreshToken;
        return tokens.AccessToken;
    }

    private static async Task<Tokens?> Token(SystemSettings settings, Dictionary<string, string> form)
    {
        form["client_id"] = settings[ClientIdKey];
        form["client_secret"] = settings[ClientSecretKey] ?? "";
        form["scope"] = Scope;
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        using var response = await http.PostAsync(TokenUrl, new FormUrlEncodedContent(form));
        if (!response.IsSuccessStatusCode)
            return null;
        using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        return new Tokens
        {
            AccessToken = json.RootElement.TryGetProperty("access_token", out var a) ? a.GetString() : null,
            RefreshToken = json.RootElement.TryGetProperty("refresh_token", out var r) ? r.GetString() : null,
        };
    }
}
