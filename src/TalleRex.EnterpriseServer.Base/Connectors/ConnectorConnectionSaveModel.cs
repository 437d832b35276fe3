namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// A connection to add or update; a null Secret keeps the stored one, ClearSecret removes it.
/// </summary>
public class ConnectorConnectionSaveModel
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public string? ConnectorKey { get; set; }
    public string? DisplayName { get; set; }
    public string? ExternalOrgId { get; set; }
    public string? EntraAccessGroupId { get; set; }
    public bool IsEnabled { get; set; }
    public Dictionary<string, string>? Secret { get; set; }
    public bool ClearSecret { get; set; }
    public Dictionary<string, string>? Settings { get; set; }
}
