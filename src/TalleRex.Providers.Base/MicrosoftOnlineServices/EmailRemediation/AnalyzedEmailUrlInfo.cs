namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// One URL found in an analyzed email.
/// </summary>
public class AnalyzedEmailUrlInfo
{
    public string Url { get; set; }
    public string ThreatType { get; set; }
    public string DetectionMethod { get; set; }
    public int? ClickCount { get; set; }
}
