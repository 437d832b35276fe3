namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// Windows agent: schost session event type.
/// </summary>
public enum SCHostSessionEventType
{
    Connected,
    Disconnected,
}
