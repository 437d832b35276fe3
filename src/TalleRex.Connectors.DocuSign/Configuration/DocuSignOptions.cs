using System;

namespace TalleRex.Connectors.DocuSign.Configuration;

/// <summary>
/// Connector-level options for the DocuSign connector.
/// </summary>
public sealed class DocuSignOptions
{
    /// <summary>
    /// Returns the auth server for the chosen environment, without a trailing slash.
    /// </summary>
    public string AuthServer(bool demo)
        => (demo ? DemoAuthServer : ProductionAuthServer).TrimEnd('/');

    /// <summary>
    /// DocuSign runs two authentication servers: one for production and a separate
    /// one for the demo (developer) environment.
    /// </summary>
    public string ProductionAuthServer { get; set; } = "https://account.docusign.com";
    /// <summary>
    /// Tokens, integration keys and user GUIDs from one environment are not accepted by the other,
    /// so this choice has to match the stored credentials.
    /// </summary>
    public string DemoAuthServer       { get; set; } = "https://account-d.docusign.com";

    /// <summary>
    /// Path and version of the eSignature REST API.
    /// </summary>
    public string RestApiPath { get; set; } = "restapi/v2.1";

    /// <summary>
    /// Per-request timeout, in seconds.
    /// </summary>
    public int TimeoutSeconds { get; set; } = 100;

    /// <summary>
    /// Access tokens are refreshed this many seconds before their stated expiry so
    /// that no request is ever dispatched with a token that expires mid-flight.
    /// </summary>
    public int TokenRefreshSkewSeconds { get; set; } = 60;

    /// <summary>
    /// Lifetime requested for the signed JWT assertion; it is clamped to between one
    /// minute and one hour.
    /// </summary>
    public int JwtLifetimeSeconds { get; set; } = 3600;

    /// <summary>
    /// Rows requested per page when listing.
    /// </summary>
    public int PageSize { get; set; } = 100;

    /// <summary>
    /// Hard ceiling on list pagination, so a misbehaving cursor cannot spin a fetch
    /// forever.
    /// </summary>
    public int MaxPages { get; set; } = 200;

    /// <summary>
    /// How long a resolved account context is reused before being rediscovered.
    /// </summary>
    public int AccountContextCacheMinutes { get; set; } = 60;

    /// <summary>
    /// Space-separated scopes requested in the JWT assertion and the consent URL.
    /// </summary>
    public string Scopes { get; set; } = "signature impersonation";
}
