namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A connection of an organization to a connector (the secret itself is never returned, only whether it exists).
/// </summary>
public class ConnectorConnectionInfo
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public string? ConnectorKey { get; set; }
    public string? DisplayName { get; set; }
    public string? ExternalOrgId { get; set; }
    public bool IsEnabled { get; set; }
    public bool SecretExists { get; set; }
    public string? EntraAccessGroupId { get; set; }
    public string? EntraAccessGroupName { get; set; }
    public Dictionary<string, string>? Settings { get; set; }
    public int EffectiveCapabilities { get; set; }
    public Dictionary<string, string>? UnsupportedReasons { get; set; }
}
