namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// One threat detection detail of an analyzed email.
/// </summary>
public class AnalyzedEmailThreatDetection
{
    public string Threats { get; set; }
    public string ConfidenceLevel { get; set; }
    public string PriorityAccountProtection { get; set; }
}
