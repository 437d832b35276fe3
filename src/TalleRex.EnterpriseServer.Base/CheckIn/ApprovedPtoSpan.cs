namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// An approved time-off request of a user, from DateFrom to DateTo, with the hours it covers per day.
/// </summary>
public class ApprovedPtoSpan
{
    public int UserId { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public List<ApprovedPtoDay> Days { get; set; }
}
