namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A diagnostic setting of the tenant's Entra ID: the Log Analytics workspace it sends to and which
/// log and metric categories are enabled.
/// </summary>
public class DiagnosticSettingsModel
{
    public string Name { get; set; }
    public string WorkspaceId { get; set; }
    public DiagnosticSettingsModelLog[] Logs { get; set; }
    public DiagnosticSettingsModelMetric[] Metrics { get; set; }
}
