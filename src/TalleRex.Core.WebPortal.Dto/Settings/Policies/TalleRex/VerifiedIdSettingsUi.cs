/*
 * Holds identity verification settings: an enable flag, tenant and client ids, a client secret
 * beside a use-existing flag that starts true, issuer and credential values, manifest and callback
 * URLs, and a face check switch.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class VerifiedIdSettingsUi : PolicyUiBase
{
	public bool Enabled { get; set; }

	public string? TenantId { get; set; }

	public string? ClientId { get; set; }

	public bool UseExistingClientSecret { get; set; } = true;

	[WriteOnlySecret]
	public string? ClientSecret { get; set; }

	public string? IssuerDid { get; set; }

	public string? CredentialType { get; set; }

	public string? ManifestUrl { get; set; }

	public string? CallbackBaseUrl { get; set; }

	public bool DisableFaceCheck { get; set; }
}
