// Stand-in for the ScreenConnect host API: the details the server keeps on a session.
namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

public class SCHostSessionDetails
{
    public List<SCHostSessionEvent> Events { get; } = new();
}
