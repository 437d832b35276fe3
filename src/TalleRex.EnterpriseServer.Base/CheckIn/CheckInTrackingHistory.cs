namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// One change of a check-in (or lunch), with the values before and after it.
/// </summary>
public class CheckInTrackingHistory
{
    public string CheckInUser { get; set; }
    public CheckInType Type { get; set; }
    public DateTime? CheckInDate { get; set; }
    public TimeSpan? DurationBefore { get; set; }
    public TimeSpan? DurationAfter { get; set; }
    public Site? SiteBefore { get; set; }
    public Site? SiteAfter { get; set; }
    public List<string> CustomersBefore { get; set; }
    public List<string> CustomersAfter { get; set; }
    public List<string> TicketsBefore { get; set; }
    public List<string> TicketsAfter { get; set; }
    public DateTime Date { get; set; }
    public string Editor { get; set; }
}
