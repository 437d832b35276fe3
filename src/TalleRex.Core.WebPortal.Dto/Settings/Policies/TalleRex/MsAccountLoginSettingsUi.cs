/*
 * Holds account sign-in settings: an enable flag, optional tenant, client, redirect and context
 * values, a client secret and an SSO switch.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class MsAccountLoginSettingsUi
{
	public bool Enabled { get; set; }

	public string? TenantId { get; set; }

	public string? ClientId { get; set; }

	public string? RedirectUri { get; set; }

	/// <summary>
	/// The only flag in this class that starts true.
	/// </summary>
	public bool UseExistingClientSecret { get; set; } = true;

	[WriteOnlySecret]
	public string? ClientSecret { get; set; }

	public string? ContextId { get; set; }

	public bool UseSsoLogin { get; set; }
}
