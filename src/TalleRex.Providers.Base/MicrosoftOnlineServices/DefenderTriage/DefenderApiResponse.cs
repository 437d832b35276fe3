namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage;

/// <summary>
/// The raw answer of a read-only Microsoft Defender (Graph security or Defender for Endpoint) GET:
/// a non-success status comes back here, not as an exception.
/// </summary>
public class DefenderApiResponse
{
    public int StatusCode { get; set; }
    public string Content { get; set; }
    /// <summary>The Retry-After wait in whole seconds, null when the answer had none.</summary>
    public int? RetryAfterSeconds { get; set; }
    public string RequestPath { get; set; }
}
