namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: update dashboard quality thresholds.
/// </summary>
public class UpdateDashboardQualityThresholds
{
    public int CurrentMaxDays { get; set; }
    public int ExposedMaxDays { get; set; }
}
