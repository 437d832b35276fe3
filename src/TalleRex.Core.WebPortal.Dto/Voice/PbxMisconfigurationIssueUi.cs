/*
 * Pairs an issue type value with a description that starts as an empty string.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxMisconfigurationIssueUi
	{
		public PbxMisconfigurationIssueTypeUi IssueType { get; set; }
		public string Description { get; set; } = string.Empty;
	}
}
