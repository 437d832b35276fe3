namespace TalleRex.Connectors.Claude;

/// <summary>An Anthropic Admin API call failed; the message is written to be shown to the operator.</summary>
public sealed class ClaudeApiException(string message) : Exception(message);
