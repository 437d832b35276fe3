namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: heartbeat command flag.
/// </summary>
public enum HeartbeatCommandFlag
{
}
