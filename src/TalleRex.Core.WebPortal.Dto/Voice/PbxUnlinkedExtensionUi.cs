/*
 * An extension with its number, name, authentication flag and user object id, plus an optional
 * matched account.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxUnlinkedExtensionUi
	  {
		    public int RenvedorExtensionId { get; set; }
		    public string ExtensionNumber { get; set; } = string.Empty;
		    public string ExtensionName { get; set; } = string.Empty;
		    public bool IsTeamsAuth { get; set; }
		    public string TeamsUserAzureObjectId { get; set; } = string.Empty;
		    public int? MatchedAccountId { get; set; }
		    public string MatchedDisplayName { get; set; } = string.Empty;
		    public string MatchedUserPrincipalName { get; set; } = string.Empty;
		    /// <summary>
		    /// IsAutoMatched depends only on MatchedAccountId; a match with id 42 but empty name
		    /// fields still reports true.
		    /// </summary>
		    public bool IsAutoMatched => MatchedAccountId.HasValue;
	  }
}
