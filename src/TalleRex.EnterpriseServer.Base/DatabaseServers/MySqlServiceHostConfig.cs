namespace TalleRex.EnterpriseServer.Base.DatabaseServers;

/// <summary>
/// Hosts a MySQL service lets its users connect from: any host, or (Restricted) only AllowedHosts.
/// </summary>
public class MySqlServiceHostConfig
{
    public bool Restricted { get; set; }
    public string[]? AllowedHosts { get; set; }
}
