/*
 * Pairs a RenvedorExtensionId with a Reason string that starts empty rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxBulkLinkFailureUi
	{
		public int RenvedorExtensionId { get; set; }
		public string Reason { get; set; } = string.Empty;
	}
}
