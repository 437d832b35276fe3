namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A request to lock one's own week, acknowledging a low utilization rate when asked to.
/// </summary>
public class LockWeekRequest
{
    public DateTime WeekDate { get; set; }
    public bool AcknowledgeLowUtilization { get; set; }
}
