namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A session that a message is sent to: the host it runs on and its session id.
/// </summary>
public class RdsMessageRecipient
{
    public string ComputerName { get; set; }
    public string SessionId { get; set; }
    public int ItemId { get; set; }
}
