namespace TalleRex.Connectors.Claude.Configuration;

/// <summary>
/// Connector-level options for the Claude connector.
/// </summary>
public sealed class ClaudeOptions
{
    /// <summary>
    /// Root of the Anthropic API, without a trailing slash; request paths start with "/v1".
    /// </summary>
    public string BaseUrl() => ApiBaseUrl.TrimEnd('/');

    /// <summary>Anthropic API host, shared by Claude Console and Claude Enterprise.</summary>
    public string ApiBaseUrl { get; set; } = "https://api.anthropic.com";

    /// <summary>Value of the anthropic-version header sent with every request.</summary>
    public string AnthropicVersion { get; set; } = "2023-06-01";

    /// <summary>Rows asked for per page of a list endpoint.</summary>
    public int PageSize { get; set; } = 100;

    /// <summary>Upper bound on pages read from one list, so a misbehaving cursor cannot loop forever.</summary>
    public int MaxPages { get; set; } = 200;

    /// <summary>Longest wait, in seconds, a throttled (429) request is retried after.</summary>
    public int ThrottleRetryMaxWaitSeconds { get; set; } = 30;

    /// <summary>Wait, in seconds, before retrying a 429 that names no Retry-After.</summary>
    public int ThrottleRetryFallbackSeconds { get; set; } = 5;

    /// <summary>How long a resolved organization context is reused before it is read again.</summary>
    public int OrganizationContextCacheMinutes { get; set; } = 60;
}
