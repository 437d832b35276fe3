using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.Google;

/// <summary>
/// The OAuth client of an organization's Google shared contacts sync: its id and secret, and the refresh token won by
/// the sign-in, live in the organization's general settings. The organization's access check is the organization
/// service's.
/// </summary>
public class GoogleController : IGoogleController
{
    private readonly IOrganizationController _organizations;

    /// <summary>Google's OAuth 2.0 token endpoint, for both the code exchange and the refresh (`Connectors:Google:TokenEndpoint`, else Google's).</summary>
    private readonly string _tokenEndpoint;

    public GoogleController(IOrganizationController organizations, IConfiguration? configuration = null)
    {
        _organizations = organizations;
        _tokenEndpoint = configuration?["Connectors:Google:TokenEndpoint"] is { Length: > 0 } url ? url : "https://oauth2.googleapis.com/token";
    }

    /// <summary>Whether the stored refresh token still gets an access token; false while no client or token is set.</summary>
    public bool VerifyOrgGoogleDomainSharedContactsSyncClientRefreshToken(int itemId) =>
        AccessToken(_organizations.GetOrganizationGeneralSettings(itemId)) != null;

    /// <summary>An access token for the organization's shared contacts client, from its refresh token; null while no client or token is set or Google refuses.</summary>
    public string? AccessToken(OrganizationGeneralSettings settings)
    {
        if (string.IsNullOrWhiteSpace(settings.GoogleDomainSharedContactsSyncClientId)
            || string.IsNullOrWhiteSpace(settings.GoogleDomainSharedContactsSyncClientRefreshToken))
            return null;
        var token = RequestToken(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["refresh_token"] = settings.GoogleDomainSharedContactsSyncClientRefreshToken,
            ["client_id"] = settings.GoogleDomainSharedContactsSyncClientId,
            ["client_secret"] = settings.GoogleDomainSharedContactsSyncClientSecret ?? string.Empty
        });
        return token != null && token.Value.TryGetProperty("access_token", out var access) && !string.IsNullOrEmpty(access.GetString()) ? access.GetString() : null;
    }

    /// <summary>
    /// Redeems the sign-in's code and keeps the refresh token. Google sends one only for offline access with consent,
    /// which the portal's authorization URL asks for; without it the sign-in counts as failed. The scopes were fixed by
    /// that URL and the code carries them, so the exchange doesn't send them again.
    /// </summary>
    public bool CompleteGoogleApiAuthorization(int itemId, string[] scopes, string authCode, string redirectUri)
    {
        if (string.IsNullOrWhiteSpace(authCode))
            return false;
        var settings = _organizations.GetOrganizationGeneralSettings(itemId);
        if (string.IsNullOrWhiteSpace(settings.GoogleDomainSharedContactsSyncClientId))
            return false;
        var form = new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["code"] = authCode,
            ["client_id"] = settings.GoogleDomainSharedContactsSyncClientId,
            ["client_secret"] = settings.GoogleDomainSharedContactsSyncClientSecret ?? string.Empty,
            ["redirect_uri"] = redirectUri ?? string.Empty
        };
        var token = RequestToken(form);
        if (token == null || !token.Value.TryGetProperty("refresh_token", out var refresh) || string.IsNullOrEmpty(refresh.GetString()))
            return false;
        settings.GoogleDomainSharedContactsSyncClientRefreshToken = refresh.GetString();
        settings.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken = false;
        return _organizations.UpdateOrganizationGeneralSettings(itemId, settings) >= 0;
    }

    /// <summary>A call of the token endpoint; null when Google refuses or cannot be reached.</summary>
    private JsonElement? RequestToken(Dictionary<string, string> form)
    {
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            using var response = http.PostAsync(_tokenEndpoint, new FormUrlEncodedContent(form)).GetAwaiter().GetResult();
            var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode || string.IsNullOrWhiteSpace(text))
                return null;
            using var document = JsonDocument.Parse(text);
            return document.RootElement.Clone();
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException)
        {
            return null;
        }
    }
}
