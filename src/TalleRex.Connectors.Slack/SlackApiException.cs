namespace TalleRex.Connectors.Slack;

/// <summary>
/// A Slack Web API or SCIM call failed. <see cref="ErrorCode"/> carries Slack's own error word
/// (e.g. <c>missing_scope</c>) where the Web API returned one, so callers can match on it.
/// </summary>
public sealed class SlackApiException(string message, string? errorCode = null) : Exception(message)
{
    public string? ErrorCode { get; } = errorCode;
}
