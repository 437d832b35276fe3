namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A metric category of a diagnostic setting and whether it is sent.
/// </summary>
public class DiagnosticSettingsModelMetric
{
    public string Category { get; set; }
    public bool Enabled { get; set; }
}
