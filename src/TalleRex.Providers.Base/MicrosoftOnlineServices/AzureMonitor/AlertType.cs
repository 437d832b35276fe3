namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// Kind of an Azure Monitor alert template; numbers match AlertTypeUi (Log is its LogAlertAction).
/// O365LogAlertRule marks a scheduled-query rule read back from Azure.
/// </summary>
public enum AlertType
{
    ActivityLog = 0,
    Metric,
    Log,
    O365LogAlertRule
}
