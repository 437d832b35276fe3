namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
public enum AlertTypeUi
{
    /// <summary>
    /// ActivityLogAlert is 0, MetricsAlert 1 and LogAlert 2.
    /// </summary>
    ActivityLogAlert   = 0,
    MetricsAlert,
    LogAlert
}
