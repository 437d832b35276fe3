namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// An extension whose outbound number / caller IDs don't fit the tenant's DIDs, with the issues found.
/// </summary>
public class PbxMisconfiguredExtension
{
    public int RenvedorExtensionId { get; set; }
    public string ExtensionNumber { get; set; } = string.Empty;
    public string ExtensionName { get; set; } = string.Empty;
    public string OutboundNumber { get; set; } = string.Empty;
    public string AuthenticationCallerId { get; set; } = string.Empty;
    public string ExternalCallerId { get; set; } = string.Empty;
    public string LinkedDisplayName { get; set; } = string.Empty;
    public bool IsTeamsAuth { get; set; }
    public List<PbxMisconfigurationIssue> Issues { get; set; } = new();
}
