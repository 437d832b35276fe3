namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;

/// <summary>
/// One remote app of a user's remote desktop feed: its .rdp file and icon, each with a hash the
/// agent sends back so that unchanged content is not sent again (the content is then null).
/// </summary>
public class UserRemoteApp
{
    public string DisplayName { get; set; }

    public string RdpFileContent { get; set; }

    public string RdpHash { get; set; }

    public string IconContentsBase64 { get; set; }

    public string IconHash { get; set; }
}
