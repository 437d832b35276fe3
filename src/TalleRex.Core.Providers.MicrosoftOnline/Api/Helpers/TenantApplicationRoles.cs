using Microsoft.Identity.Client;
using System.Text;
using System.Text.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

/// <summary>
/// Whether a tenant application registration has been granted the Graph application
/// roles it needs, read from the roles claim of an app-only token rather than by asking Graph.
/// </summary>
public static class TenantApplicationRoles
{
    private static readonly string[] GraphScopes = ["https://graph.microsoft.com/.default"];

    /// <summary>
    /// The <c>.default</c> token carries a <c>roles</c> claim only when role
    /// assignments exist, so a missing claim yields an empty result.
    /// </summary>
    public static async Task<string[]> GetGrantedGraphRolesAsync(
        string tenantId,
        string clientId,
        string clientSecret,
        CancellationToken cancellationToken = default)
    {
        // A new client on each call, so tokens are not cached between calls.
        var application = ConfidentialClientApplicationBuilder
            .Create(clientId)
            .WithTenantId(tenantId)
            .WithClientSecret(clientSecret)
            .WithHttpClientFactory(MicrosoftCloudAddresses.Msal)
            .Build();

        // The .default scope yields only the application permissions already granted to the app.
        var result = await application
            .AcquireTokenForClient(GraphScopes)
            .ExecuteAsync(cancellationToken);

        return ReadRolesClaim(result.AccessToken);
    }

    /// <summary>
    /// An unverified claim read: the token payload is treated as data only.
    /// </summary>
    public static string[] ReadRolesClaim(string accessToken)
    {
        // A null token gives an empty array, which fails the two-part check below.
        var parts = accessToken?.Split('.') ?? [];
        if (parts.Length < 2) throw new ArgumentException("Not a JWT access token.", nameof(accessToken));

        // JWT segments use unpadded base64url; this maps them back to standard base64.
        var base64 = parts[1].Replace('-', '+').Replace('_', '/');
        // Pads to a multiple of 4; for example a length of 10 gains two '='.
        base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');

        using var document = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));

        // A missing or non-array roles claim gives an empty result, and null or empty entries are
        // dropped.
        return document.RootElement.TryGetProperty("roles", out var roles) && roles.ValueKind == JsonValueKind.Array
            ? roles.EnumerateArray().Select(r => r.GetString()).Where(r => !string.IsNullOrEmpty(r)).ToArray()!
            : [];
    }
}
