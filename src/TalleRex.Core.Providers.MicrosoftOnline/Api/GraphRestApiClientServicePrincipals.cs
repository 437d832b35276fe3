using Microsoft.Identity.Client;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Graph API client for reading the OAuth2 delegated permission grants in the tenant together
/// with the service principals they reference (client and resource apps). Both tenant-wide
/// (admin consent) and per-user (user consent) grants are returned and distinguished by their
/// ConsentType.
/// </summary>
public class GraphRestApiClientServicePrincipals : GraphRestApiClientBase
{
    // Slim service principal representation used only to build the id lookup.
    private class SpListBinding
    {
        [JsonProperty("value")] public SpBinding[] Items { get; set; }
        [JsonProperty("@odata.nextLink")] public string NextLink { get; set; }
    }
    private class SpBinding
    {
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("appId")] public string AppId { get; set; }
        [JsonProperty("displayName")] public string DisplayName { get; set; }
        [JsonProperty("publisherName")] public string PublisherName { get; set; }
        [JsonProperty("appOwnerOrganizationId")] public string AppOwnerOrganizationId { get; set; }
    }

    // Delegated permission grant binding.
    private class GrantListBinding
    {
        [JsonProperty("value")] public GrantBinding[] Items { get; set; }
        [JsonProperty("@odata.nextLink")] public string NextLink { get; set; }
    }
    private class GrantBinding
    {
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("clientId")] public string ClientId { get; set; }
        [JsonProperty("consentType")] public string ConsentType { get; set; }
        [JsonProperty("principalId")] public string PrincipalId { get; set; }
        [JsonProperty("resourceId")] public string ResourceId { get; set; }
        [JsonProperty("scope")] public string Scope { get; set; }
    }

    public GraphRestApiClientServicePrincipals(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    public OAuth2PermissionGrantReportItem[] GetOAuth2PermissionGrantsReport()
    {
        // 1. Map every service principal to its friendly name / publisher so grants can be enriched.
        var spUrl = "https://graph.microsoft.com/v1.0/servicePrincipals?$select=id,appId,displayName,publisherName,appOwnerOrganizationId&$top=999";
        // Follows every nextLink, so the lookup holds all service principals in the tenant before
        // any grant is matched.
        var spList = GetPaginatedResults<SpListBinding, SpBinding>(spUrl);
        // A null result is treated as an empty list, giving a report with no enrichment rather
        // than an exception.
        var sps = spList?.Items ?? [];
        // Ids are compared case-insensitively so a grant id that differs only in letter case from
        // the service principal id still joins.
        var spById = new Dictionary<string, SpBinding>(StringComparer.OrdinalIgnoreCase);
        foreach (var sp in sps)
        {
            // Service principals without an id cannot be joined and are skipped; a duplicate id
            // keeps the last one read.
            if (!string.IsNullOrEmpty(sp.Id))
                spById[sp.Id] = sp;
        }

        // 2. Read all delegated permission grants (value of /oauth2PermissionGrants).
        var grantsUrl = "https://graph.microsoft.com/v1.0/oauth2PermissionGrants?$top=999";
        // All grants are read before the join, so memory grows with the tenant's grant count; use
        // the paged method for large tenants.
        var grantsList = GetPaginatedResults<GrantListBinding, GrantBinding>(grantsUrl);
        var grants = grantsList?.Items ?? [];

        // 3. Join each grant to its client and resource service principal.
        return grants.Select(g =>
        {
            // Grants whose client has no matching service principal still appear, with null app,
            // name and publisher fields; a null id maps to the empty key, which never matches
            // because empty ids are skipped when building the lookup.
            spById.TryGetValue(g.ClientId ?? string.Empty, out var client);
            // Only the resource display name is copied; a missing resource leaves
            // ResourceDisplayName null.
            spById.TryGetValue(g.ResourceId ?? string.Empty, out var resource);

            return new OAuth2PermissionGrantReportItem
            {
                GrantId = g.Id,
                ClientServicePrincipalId = g.ClientId,
                ClientAppId = client?.AppId,
                ClientDisplayName = client?.DisplayName,
                ClientPublisherName = client?.PublisherName,
                ClientAppOwnerOrganizationId = client?.AppOwnerOrganizationId,
                ConsentType = g.ConsentType,
                PrincipalId = g.PrincipalId,
                ResourceId = g.ResourceId,
                ResourceDisplayName = resource?.DisplayName,
                Scope = g.Scope
            };
        }).ToArray();
    }

    /// <summary>
    /// Returns one page of OAuth2 delegated permission grants joined with their client/resource
    /// service principals. Pass a null/empty <paramref name="pageToken"/> with the desired page
    /// size to fetch the first page; afterwards pass back the returned NextPageToken verbatim.
    /// Callers iterate until NextPageToken is null.
    /// </summary>
    public OAuth2PermissionGrantsPage GetOAuth2PermissionGrantsReportPage(int pageSize, string pageToken)
    {
        // 1. Build the SP lookup once per call; no state is kept across calls.
        var spUrl                                = "https://graph.microsoft.com/v1.0/servicePrincipals?$select=id,appId,displayName,publisherName,appOwnerOrganizationId&$top=999";
        // The whole service principal list is re-read on every page request, so each page costs a
        // full directory scan plus one grant request.
        var sps                                  = GetPaginatedResults<SpListBinding, SpBinding>(spUrl)?.Items ?? [];
        var spById                               = new Dictionary<string, SpBinding>(StringComparer.OrdinalIgnoreCase);
        foreach (var sp in sps)
        {
            if (!string.IsNullOrEmpty(sp.Id))
                spById[sp.Id] = sp;
        }

        // 2. Continue from a previously returned nextLink, otherwise start fresh with $top.
        string url;
        if (!string.IsNullOrEmpty(pageToken))
        {
            // Defend against a client passing something other than the Graph-issued URL.
            if (!pageToken.StartsWith("https://graph.microsoft.com/", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("pageToken must be the NextPageToken returned by a previous page.", nameof(pageToken));
            // A nextLink already carries the original $top, so pageSize is ignored on every page
            // after the first.
            url = pageToken;
        }
        else
        {
            // Clamps the requested size to the range 1..999, so 0 or a negative value asks for one
            // grant and 5000 asks for 999; a 999 cap is also used for the full-report queries
            // above.
            var top = Math.Max(1, Math.Min(pageSize, 999));
            url = $"{GraphUrl}/oauth2PermissionGrants?$top={top}";
        }

        // Blocks on the async call via Task.Run, so this method stays synchronous like
        // GetOAuth2PermissionGrantsReport; the caller's thread is held until the single page
        // arrives.
        var grantsList                           = Task.Run(async () => await RestApiClient.GetAsync<GrantListBinding>(url)).Result;
        var grants                               = grantsList?.Items ?? [];

        var items                                = grants.Select(grant =>
        {
            spById.TryGetValue(grant.ClientId ?? string.Empty, out var client);
            spById.TryGetValue(grant.ResourceId ?? string.Empty, out var resource);

            return new OAuth2PermissionGrantReportItem
            {
                GrantId = grant.Id,
                ClientServicePrincipalId = grant.ClientId,
                ClientAppId = client?.AppId,
                ClientDisplayName = client?.DisplayName,
                ClientPublisherName = client?.PublisherName,
                ClientAppOwnerOrganizationId = client?.AppOwnerOrganizationId,
                ConsentType = grant.ConsentType,
                PrincipalId = grant.PrincipalId,
                ResourceId = grant.ResourceId,
                ResourceDisplayName = resource?.DisplayName,
                Scope = grant.Scope
            };
        }).ToArray();

        // A null NextPageToken marks the last page.
        return new OAuth2PermissionGrantsPage
        {
            Items = items,
            // NextLink is already the absolute next-page URL; feed it back
            // verbatim and the startsWith guard above will accept it as-is.
            NextPageToken = grantsList?.NextLink
        };
    }
}
