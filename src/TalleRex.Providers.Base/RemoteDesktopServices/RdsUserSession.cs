namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A user's session on a session host of a Remote Desktop collection.
/// </summary>
public class RdsUserSession
{
    public string UserName { get; set; }
    public string SamAccountName { get; set; }
    public string DomainName { get; set; }
    public bool IsVip { get; set; }
    public string HostServer { get; set; }
    public string SessionId { get; set; }
    public string UnifiedSessionId { get; set; }
    public int ItemId { get; set; }
    public string CollectionName { get; set; }
    public string SessionState { get; set; }
}
