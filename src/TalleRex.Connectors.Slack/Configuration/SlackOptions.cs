namespace TalleRex.Connectors.Slack.Configuration;

public sealed class SlackOptions
{
    public string ApiBaseUrl { get; set; } = "https://slack.com/api";

    /// <summary>Base URL of Slack's SCIM API, a second API with its own address.</summary>
    public string ScimBaseUrl { get; set; } = "https://api.slack.com/scim/v2";

    /// <summary>
    /// Page size used on the Web API, separate from the SCIM API page size.
    /// </summary>
    public int PageSize { get; set; } = 200;

    /// <summary>Page size used on the SCIM API.</summary>
    public int ScimPageSize { get; set; } = 500;

    /// <summary>
    /// Upper bound on pages fetched per listing, so a cursor that never ends cannot loop forever.
    /// </summary>
    public int MaxPages { get; set; } = 500;

    /// <summary>Seconds to wait after a rate-limited (HTTP 429) response when no wait is given, and the cap on each
    /// such wait.</summary>
    public int ThrottleRetryFallbackSeconds { get; set; } = 30;
    /// <summary>
    /// Caps each rate-limit wait at 90 seconds even when the service asks for longer.
    /// </summary>
    public int ThrottleRetryMaxWaitSeconds { get; set; } = 90;

    /// <summary>
    /// Trailing slashes are trimmed so that joining a path with "/" never yields a double slash.
    /// </summary>
    public string ApiUrl() => ApiBaseUrl.TrimEnd('/');
    public string ScimUrl() => ScimBaseUrl.TrimEnd('/');
}
