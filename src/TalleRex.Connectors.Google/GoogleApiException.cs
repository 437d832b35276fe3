namespace TalleRex.Connectors.Google;

/// <summary>A Google token or API call failed; the message is written to be shown to the operator.</summary>
public sealed class GoogleApiException(string message) : Exception(message);
