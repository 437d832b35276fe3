/*
 * An extension's id, number, name and authentication flag; the text fields default to empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class RenvedorExtensionUi
	  {
		    public int RenvedorExtensionId { get; set; }
		    public string ExtensionNumber { get; set; } = string.Empty;
		    public string ExtensionName { get; set; } = string.Empty;
		    public bool IsTeamsAuth { get; set; }
	  }
}
