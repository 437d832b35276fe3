namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;

/// <summary>
/// The hashes an agent already holds, by app display name, so that the .rdp content and icons
/// that match are left out of the answer.
/// </summary>
public class GetUserRemoteAppsRequest
{
    public Dictionary<string, string> RdpHashes { get; set; }

    public Dictionary<string, string> IconHashes { get; set; }
}
