namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// Whether locking a week needs the low utilization rate acknowledged.
/// </summary>
public class LockWeekValidation
{
    public bool RequiresUtilizationAcknowledgment { get; set; }
    public string Message { get; set; }
    public int MinUtilizationRate { get; set; }
    public decimal? CurrentUtilizationRate { get; set; }
}
