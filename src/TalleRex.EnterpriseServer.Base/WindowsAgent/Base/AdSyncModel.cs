namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// The Windows agent's AD sync upload: the users of the device's Active Directory, with the agent's credentials (read
/// by the first API version; the second takes them from its token).
/// </summary>
public class AdSyncModel
{
    public AgentAccount AgentAccount { get; set; }

    public AdSyncUser[] Users { get; set; }
}
