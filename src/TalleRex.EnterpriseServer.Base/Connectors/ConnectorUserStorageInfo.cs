namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Storage a user uses on a connection, by kind.
/// </summary>
public class ConnectorUserStorageInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public string? ExternalUserId { get; set; }
    public string? Email { get; set; }
    public long? TotalBytes { get; set; }
    public long? FilesBytes { get; set; }
    public long? MailBytes { get; set; }
    public long? PhotosBytes { get; set; }
    public DateTime AsOf { get; set; }
    public int? CynedexAccountId { get; set; }
}
