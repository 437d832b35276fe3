namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// One Azure alert rule of a subscription: its type and the template of that type (only the
/// member matching AlertType is set).
/// </summary>
public class AzureAlertRuleDetails
{
    public AlertType AlertType { get; set; }
    public ActivityLogAlertTemplate ActivityLogAlert { get; set; }
    public MetricAlertTemplate MetricAlert { get; set; }
    public LogAlertActionTemplate LogAlert { get; set; }
}
