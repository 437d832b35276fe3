namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;

/// <summary>
/// Windows agent: write log command log type.
/// </summary>
public enum WriteLogCommandLogType
{
}
