namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// A tenant extension linked to a panel user.
/// </summary>
public class PbxLinkedExtension
{
    public int Id { get; set; }
    public int PbxTenantId { get; set; }
    public int AccountId { get; set; }
    public int RenvedorExtensionId { get; set; }
    public string ExtensionNumber { get; set; } = string.Empty;
    public string ExtensionName { get; set; } = string.Empty;
    public string LinkedDisplayName { get; set; } = string.Empty;
    public string LinkedUserPrincipalName { get; set; } = string.Empty;
    public bool IsTeamsAuth { get; set; }
}
