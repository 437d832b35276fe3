namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The view (editor) that one environment uses for the parameters of a schedule task.
/// </summary>
public class ScheduleTaskViewConfiguration
{
    public string TaskId { get; set; }
    public string ConfigurationId { get; set; }
    public string Environment { get; set; }
    public string Description { get; set; }
}
