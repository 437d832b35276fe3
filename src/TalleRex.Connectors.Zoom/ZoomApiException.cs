namespace TalleRex.Connectors.Zoom;

/// <summary>A Zoom API or token call failed; the message is written to be shown to the operator.</summary>
public sealed class ZoomApiException(string message) : Exception(message);
