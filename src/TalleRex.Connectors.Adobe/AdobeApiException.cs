namespace TalleRex.Connectors.Adobe;

/// <summary>
/// A non-success answer from Adobe.
/// </summary>
public sealed class AdobeApiException : Exception
{
    /// <summary>
    /// Carries only a message, so callers receive no HTTP status code or response body.
    /// </summary>
    public AdobeApiException(string message) : base(message) { }
}
