/*
 * Describes one extension with its number, name, outbound number and caller-id fields, plus the
 * issues found for it. One extension can carry several issues, and the issue list starts empty
 * rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxMisconfiguredExtensionUi
	{
		public int RenvedorExtensionId { get; set; }
		public string ExtensionNumber { get; set; } = string.Empty;
		public string ExtensionName { get; set; } = string.Empty;
		public string OutboundNumber { get; set; } = string.Empty;
		public string AuthenticationCallerId { get; set; } = string.Empty;
		public string ExternalCallerId { get; set; } = string.Empty;
		public string LinkedDisplayName { get; set; } = string.Empty;
		public bool IsTeamsAuth { get; set; }
		public List<PbxMisconfigurationIssueUi> Issues { get; set; } = new();
	}
}
