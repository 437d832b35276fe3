namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;

/// <summary>
/// Windows agent: remote ad users paged.
/// </summary>
public class RemoteAdUsersPaged
{
    public int Count { get; set; }
    public RemoteAdUser[] Items { get; set; }
}
