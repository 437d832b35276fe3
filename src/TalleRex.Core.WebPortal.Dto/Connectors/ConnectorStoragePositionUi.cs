namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Storage used and available in one connection, as of a date.
/// </summary>
public class ConnectorStoragePositionUi
{
    public int ConnectionId { get; set; }
    public string ConnectionName { get; set; } = string.Empty;
    public string ConnectorKey { get; set; } = string.Empty;
    public long? TotalBytes { get; set; }
    public long? UsedBytes { get; set; }
    public int? UserCount { get; set; }
    public DateTime AsOf { get; set; }
}
