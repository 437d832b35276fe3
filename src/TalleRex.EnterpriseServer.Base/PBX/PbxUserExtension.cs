namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// A Hercules extension linked to a user account.
/// </summary>
public class PbxUserExtension
{
    public int Id { get; set; }
    public int AccountId { get; set; }
    public int RenvedorExtensionId { get; set; }
    public string ExtensionNumber { get; set; } = string.Empty;
    public string ExtensionName { get; set; } = string.Empty;
    public string OutboundNumber { get; set; } = string.Empty;
    public string ExternalCallerId { get; set; } = string.Empty;
    public bool IsTeamsAuth { get; set; }
}
