/*
 * Holds a success count and a list of unlink failures that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxBulkUnlinkResultUi
	{
		public int SuccessCount { get; set; }
		public List<PbxBulkUnlinkFailureUi> Failures { get; set; } = new();
	}
}
