namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The counts of a user's or package's scheduled tasks, with the completed ones per day of the last week.
/// </summary>
public class ScheduledTasksCountResult
{
    public int Total { get; set; }
    public int Running { get; set; }
    public int Failed { get; set; }
    public int Completed { get; set; }
    public IDictionary<DayOfWeek, int> CompletedForLastWeek { get; set; }
}
