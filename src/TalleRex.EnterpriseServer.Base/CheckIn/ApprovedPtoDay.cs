namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The hours of approved time off on one day.
/// </summary>
public class ApprovedPtoDay
{
    public DateTime Date { get; set; }
    public TimeSpan Hours { get; set; }
}
