namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// A parameter of a schedule task, with its value in one schedule.
/// </summary>
public class ScheduleTaskParameterInfo
{
    public string TaskId { get; set; }
    public string ParameterId { get; set; }
    public string DataTypeId { get; set; }
    public ScheduleTaskParameterType DataType { get; set; }
    public string DefaultValue { get; set; }
    public string ParameterValue { get; set; }
    public bool EncriptionRequired { get; set; }
}
