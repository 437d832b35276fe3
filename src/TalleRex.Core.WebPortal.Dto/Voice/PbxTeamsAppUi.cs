/*
 * Describes an application for a PBX tenant: Azure tenant Guid, client id, optional display name
 * and secret expiry, and compliance status with missing permissions.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxTeamsAppUi
	{
		public int PbxTenantId { get; set; }
		public Guid AzureTenantId { get; set; }
		public string ApplicationClientId { get; set; } = string.Empty;
		public string? DisplayName { get; set; }
		public DateTime? SecretExpirationUtc { get; set; }
		public string ComplianceStatus { get; set; } = string.Empty;
		public List<string> MissingPermissions { get; set; } = new();
	}
}
