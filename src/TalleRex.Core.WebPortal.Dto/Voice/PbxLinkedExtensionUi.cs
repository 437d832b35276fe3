/*
 * Describes one extension linked to an account in a PBX tenant, joining the tenant and account ids
 * with the extension's number and name and the linked user's display and principal names. Every
 * string starts empty rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxLinkedExtensionUi
	{
		public int Id { get; set; }
		public int PbxTenantId { get; set; }
		public int AccountId { get; set; }
		public int RenvedorExtensionId { get; set; }
		public string ExtensionNumber { get; set; } = string.Empty;
		public string ExtensionName { get; set; } = string.Empty;
		public string LinkedDisplayName { get; set; } = string.Empty;
		public string LinkedUserPrincipalName { get; set; } = string.Empty;
		public bool IsTeamsAuth { get; set; }
	}
}
