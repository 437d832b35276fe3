namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A log category (or category group) of a diagnostic setting and whether it is sent.
/// </summary>
public class DiagnosticSettingsModelLog
{
    public string Category { get; set; }
    public string CategoryGroup { get; set; }
    public bool Enabled { get; set; }
}
