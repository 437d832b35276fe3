using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// A connection of an organization to a SaaS connector. The secret is write-only: the server says
/// only whether one exists (SecretExists); a save sends a new Secret, or ClearSecret to remove it.
/// EffectiveCapabilities holds the connector's capability flags, UnsupportedReasons why others are
/// not available.
/// </summary>
public class ConnectorConnectionUi
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public string ConnectorKey { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string? ExternalOrgId { get; set; }
    public bool IsEnabled { get; set; }
    public bool SecretExists { get; set; }
    public Dictionary<string, string>? Secret { get; set; }
    public bool ClearSecret { get; set; }
    public string? EntraAccessGroupId { get; set; }
    public string? EntraAccessGroupName { get; set; }
    public Dictionary<string, string> Settings { get; set; } = new();
    public int EffectiveCapabilities { get; set; }
    public Dictionary<string, string> UnsupportedReasons { get; set; } = new();
}
