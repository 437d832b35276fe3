namespace TalleRex.Core.WebPortal.Dto.SystemAlerts;

/// <summary>
/// Written from its callers: the severities that the alerts panel tells apart.
/// </summary>
public enum SystemAlertSeverity
{
    Warning,
    Critical
}
