// Stand-in for the ScreenConnect host API: an access category (session group) of the server.
namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

public class SCHostCategory
{
    public List<SCHostSession> Sessions { get; set; }
}
