namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
public enum AlertTypeUi
{
    /// <summary>
    /// ActivityLog is 0, Metric 1 and LogAlertAction 2.
    /// </summary>
    ActivityLog   = 0,
    Metric,
    LogAlertAction
}
