namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// One check-in of an account: its points (check-ins, lunches, check-out) from StartDate to EndDate.
/// </summary>
public class TimeEntry
{
    public int Id { get; set; }
    public int AccountId { get; set; }
    public string UserPrincipalName { get; set; }
    public int? EditorId { get; set; }
    public string EditorName { get; set; }
    public string Editor { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset? EndDate { get; set; }
    public string StartDateString { get; set; }
    public string EndDateString { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
    public string AccountInfoIPbefore { get; set; }
    public string AccountInfoIPafter { get; set; }
    public int EntriesCount { get; set; }
    public bool HasLunchReserve { get; set; }
    public LunchReserve LunchReserve { get; set; }
    public TimeEntryPoint DayLunch { get; set; }
    public TimeSpan? LunchDuration { get; set; }
    public bool IsOnTheLunch { get; set; }
    public List<TimeEntryPoint> TimeEntryPoints { get; set; } = new List<TimeEntryPoint>();
}
