namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  /// <summary>
	  /// Links a portal account to a phone extension, using both the local Id and the
	  /// RenvedorExtensionId.
	  /// </summary>
	  public class PbxUserExtensionUi
	  {
		    public int Id { get; set; }
		    public int AccountId { get; set; }
		    public int RenvedorExtensionId { get; set; }
		    public string ExtensionNumber { get; set; } = string.Empty;
		    public string ExtensionName { get; set; } = string.Empty;
		    public string OutboundNumber { get; set; } = string.Empty;
		    public string ExternalCallerId { get; set; } = string.Empty;
		    /// <summary>
		    /// Mirrored in the other extension shapes, so these flags need to stay consistent.
		    /// </summary>
		    public bool IsTeamsAuth { get; set; }
	  }
}
