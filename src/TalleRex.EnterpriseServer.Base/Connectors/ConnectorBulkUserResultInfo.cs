namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Outcome of a bulk license change for one account.
/// </summary>
public class ConnectorBulkUserResultInfo
{
    public int AccountId { get; set; }
    public bool Success { get; set; }
    public string? Message { get; set; }
}
