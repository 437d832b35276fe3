namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Storage used out of the total on a connection, as of a date.
/// </summary>
public class ConnectorStoragePositionInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public long? TotalBytes { get; set; }
    public long? UsedBytes { get; set; }
    public int? UserCount { get; set; }
    public DateTime AsOf { get; set; }
}
