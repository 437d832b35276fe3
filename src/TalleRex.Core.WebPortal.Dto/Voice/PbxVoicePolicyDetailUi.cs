/*
 * A label and value pair, both defaulting to empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxVoicePolicyDetailUi
	  {
		    public string Label { get; set; } = string.Empty;
		    public string Value { get; set; } = string.Empty;
	  }
}
