namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A diagnostic setting to write under Name: the Log Analytics workspace it sends to and the log and
/// metric categories, which replace the stored ones.
/// </summary>
public class CreateOrUpdateDiagnosticSettingsRequest
{
    public string Name { get; set; }
    public string WorkspaceId { get; set; }
    public DiagnosticSettingsModelLog[] Logs { get; set; }
    public DiagnosticSettingsModelMetric[] Metrics { get; set; }
}
