namespace TalleRex.EnterpriseServer.Base.DatabaseServers;

/// <summary>
/// How the portal opens the web database browser of a package's database service: the request
/// method and data to send, and whether it opens in a new window.
/// </summary>
public class DatabaseBrowserConfiguration
{
    public bool Enabled { get; set; }
    public string Method { get; set; }
    public string GetData { get; set; }
    public string PostData { get; set; }
    public bool NewWindow { get; set; }
}
