namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// A tenant extension not linked to any panel user, with the account it matches (by Teams user) if any.
/// </summary>
public class PbxUnlinkedExtension
{
    public int RenvedorExtensionId { get; set; }
    public string ExtensionNumber { get; set; } = string.Empty;
    public string ExtensionName { get; set; } = string.Empty;
    public bool IsTeamsAuth { get; set; }
    public string TeamsUserAzureObjectId { get; set; } = string.Empty;
    public int? MatchedAccountId { get; set; }
    public string MatchedDisplayName { get; set; } = string.Empty;
    public string MatchedUserPrincipalName { get; set; } = string.Empty;
}
