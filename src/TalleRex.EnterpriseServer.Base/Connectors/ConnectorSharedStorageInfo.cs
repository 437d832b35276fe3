namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A shared storage (drive) on a connection, its members and size.
/// </summary>
public class ConnectorSharedStorageInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public string? ExternalId { get; set; }
    public string? Name { get; set; }
    public DateTime? CreatedDate { get; set; }
    public string? AdministratorEmails { get; set; }
    public int? MemberCount { get; set; }
    public int? ActiveMemberCount { get; set; }
    public long? SizeBytes { get; set; }
    public bool IsOrphaned { get; set; }
}
