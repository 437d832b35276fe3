namespace TalleRex.Core.WebPortal.Dto.SystemAlerts;

/// <summary>
/// One alert of the system alerts panel: what it is, how severe, and where the user goes to fix it.
/// </summary>
public class SystemAlertUi
{
    public string Id { get; set; }
    public SystemAlertType Type { get; set; }
    public SystemAlertSeverity Severity { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public string NavigationUrl { get; set; }
    public DateTime DetectedAt { get; set; }
}
