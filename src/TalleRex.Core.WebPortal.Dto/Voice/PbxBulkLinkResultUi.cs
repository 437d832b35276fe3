/*
 * Holds a success count and a list of link failures that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxBulkLinkResultUi
	{
		public int SuccessCount { get; set; }
		public List<PbxBulkLinkFailureUi> Failures { get; set; } = new();
	}
}
