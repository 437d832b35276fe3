// Stand-in for the ScreenConnect host API: one event of a session (a host or guest connecting, ...).
namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

public class SCHostSessionEvent
{
    public SCHostSessionEventType EventType { get; set; }
    public DateTime Time { get; set; }
    public string Host { get; set; }
    public string Data { get; set; }
}
