namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: task schedule type.
/// </summary>
public enum TaskScheduleType
{
    Daily,
    Weekly,
    Monthly,
}
