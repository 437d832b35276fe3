namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// The SKUs to provision for a user on one connector connection.
/// </summary>
public class ConnectorProvisionSelection
{
    public int ConnectionId { get; set; }
    public List<string> Skus { get; set; } = new List<string>();
}
