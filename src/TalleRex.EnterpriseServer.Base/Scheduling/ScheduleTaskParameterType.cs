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
    /// <summary>
    /// The names the WebPortal server's callers give parameter types (Bool, Int, Number, Text, DateTypeString).
    /// </summary>
    Bool,
    Int,
    Number,
    Text,
    DateTypeString,
}
