namespace TalleRex.Providers.Base.Web;

/// <summary>
/// The web server software a TalleRex server runs in (WebServer/HostServer answers with it).
/// </summary>
public enum HttpServers
{
    Unknown = 0,
    Kestrel = 1
}
