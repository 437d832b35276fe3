/*
 * Holds a success count and a failure list that starts empty, not null.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxBulkDeleteResultUi
	{
		public int SuccessCount { get; set; }
		public List<PbxBulkDeleteFailureUi> Failures { get; set; } = new();
	}
}
