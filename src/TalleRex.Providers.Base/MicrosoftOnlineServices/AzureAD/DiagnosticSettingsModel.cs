namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A diagnostic setting of the tenant's Entra ID: the Log Analytics workspace it sends to and which
/// log and metric categories are enabled; or the Azure error that came instead (check HasErrors first).
/// </summary>
public class DiagnosticSettingsModel
{
    public string Name { get; set; }
    public string WorkspaceId { get; set; }
    public DiagnosticSettingsModelLog[] Logs { get; set; }
    public DiagnosticSettingsModelMetric[] Metrics { get; set; }
    public bool HasErrors { get; set; }
    public System.Net.HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
