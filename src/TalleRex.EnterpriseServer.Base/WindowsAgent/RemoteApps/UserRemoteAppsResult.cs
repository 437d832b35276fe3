namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;

/// <summary>
/// The remote apps returned to an agent for its user; empty when there are none.
/// </summary>
public class UserRemoteAppsResult
{
    public List<UserRemoteApp> Apps { get; set; } = new List<UserRemoteApp>();
}
