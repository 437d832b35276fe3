namespace TalleRex.EnterpriseServer.Base.Upgrade;

/// <summary>
/// A component installed on a server machine (portal, Enterprise Server, server agent), with its version
/// in Description.
/// </summary>
public class ServerComponent
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Url { get; set; }
    public bool IsAzure { get; set; }
    public string FullName { get; set; }
}
