using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Configuration;

namespace TalleRex.Connectors.Claude.Services;

/// <summary>
/// Resolves and caches which Anthropic organization each Connection's Admin API key manages, and
/// which product (Claude Console or Claude Enterprise) that organization is.
/// </summary>
/// <remarks>
/// The organization is read from <c>GET /v1/organizations/me</c>. The product is the one the
/// operator set on the connection; where none is set it stays
/// <see cref="ClaudeOrganizationType.Unknown"/> and only the operations both products share are used.
/// </remarks>
public sealed class ClaudeOrganizationContextService(HttpClient httpClient, IOptions<ClaudeOptions> options)
{
    private readonly ClaudeOptions _options = options.Value;
    private readonly ConcurrentDictionary<int, (ClaudeOrganizationContext Context, DateTimeOffset ResolvedAt)> _cache = new();

    /// <summary>Drops the cached context of a connection, so the next call reads it again.</summary>
    public void Invalidate(int connectionId) => _cache.TryRemove(connectionId, out _);

    /// <summary>
    /// The organization context of the connection: from the cache while fresh, unless
    /// <paramref name="forceRefresh"/>; otherwise read from Anthropic and cached.
    /// </summary>
    public async Task<ClaudeOrganizationContext> ResolveAsync(
        ConnectorConnection connection, string adminKey, List<string>? diag = null,
        bool forceRefresh = false, CancellationToken ct = default)
    {
        if (!forceRefresh && _cache.TryGetValue(connection.ConnectionId, out var cached)
            && DateTimeOffset.UtcNow < cached.ResolvedAt.AddMinutes(Math.Max(1, _options.OrganizationContextCacheMinutes)))
        {
            diag?.Add($"Organization context served from cache: {cached.Context.ProductName} organization {cached.Context.Describe()}.");
            return cached.Context;
        }

        var url = _options.BaseUrl() + "/v1/organizations/me";
        using var request = new HttpRequestMessage(HttpMethod.Get, url);
        request.Headers.Add("x-api-key", adminKey);
        request.Headers.Add("anthropic-version", _options.AnthropicVersion);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        using var response = await httpClient.SendAsync(request, ct);
        var body = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
        {
            throw new ClaudeApiException(
                $"Anthropic refused the organization lookup at {url} ({(int)response.StatusCode}): " +
                $"{(body.Length > 500 ? body[..500] + "…" : body)}. Check that the key stored on this connection is an " +
                "Admin API key (an ordinary API key cannot read the organization).");
        }

        using var document = JsonDocument.Parse(body);
        var root = document.RootElement;
        var id = GetString(root, "id") ?? string.Empty;
        var name = GetString(root, "name") ?? id;

        var type = ClaudeSettingKeys.ProductOverride(connection);
        var source = type == ClaudeOrganizationType.Unknown
            ? ClaudeOrganizationTypeSource.Undetermined
            : ClaudeOrganizationTypeSource.OperatorOverride;

        var context = new ClaudeOrganizationContext(id, name, type, source);
        diag?.Add($"Resolved {context.ProductName} organization {context.Describe()}" +
                  (source == ClaudeOrganizationTypeSource.OperatorOverride
                      ? " (product set on the connection)."
                      : "; the product is not set on the connection."));

        _cache[connection.ConnectionId] = (context, DateTimeOffset.UtcNow);
        return context;
    }

    private static string? GetString(JsonElement element, string property) =>
        element.TryGetProperty(property, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;
}
