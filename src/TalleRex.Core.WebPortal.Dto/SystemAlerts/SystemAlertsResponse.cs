/*
 * A list of system alerts with an enabled flag. TotalCount is computed from Alerts, while
 * CriticalCount and WarningCount are stored and must be set on their own.
 */
namespace TalleRex.Core.WebPortal.Dto.SystemAlerts;
public class SystemAlertsResponse
{
    public bool Enabled { get; set; }
    public List<SystemAlertUi> Alerts { get; set; } = [];
    public int CriticalCount { get; set; }
    public int WarningCount { get; set; }
    public int TotalCount => Alerts.Count;
}
