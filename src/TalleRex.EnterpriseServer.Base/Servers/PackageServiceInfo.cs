namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A service of a hosting space, with the names of the service, its server and the space.
/// </summary>
public class PackageServiceInfo
{
    public int ServiceId { get; set; }
    public string ServiceName { get; set; }
    public string ServerName { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
}
