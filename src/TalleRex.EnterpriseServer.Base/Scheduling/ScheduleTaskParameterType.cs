namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The data type of a schedule task parameter.
/// </summary>
public enum ScheduleTaskParameterType
{
    String = 0,
    Integer,
    Boolean,
    DateTime,
    MultiString,
    List,
}
