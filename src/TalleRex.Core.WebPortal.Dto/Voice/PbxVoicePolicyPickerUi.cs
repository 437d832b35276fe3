/*
 * A policy identity with a summary string, both defaulting to empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxVoicePolicyPickerUi
	  {
		    public string Identity { get; set; } = string.Empty;
		    public string Summary { get; set; } = string.Empty;
	  }
}
