namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A check-in to add: customers, tickets, site and comment, with an optional lunch.
/// </summary>
public class AddCheckIn
{
    public List<int> Customers { get; set; }
    public List<int> Tickets { get; set; }
    public int Site { get; set; }
    public string Comment { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset? LunchStartDate { get; set; }
    public DateTimeOffset? LunchEndDate { get; set; }
    public string IpAddress { get; set; }
    public bool EditMode { get; set; }
}
