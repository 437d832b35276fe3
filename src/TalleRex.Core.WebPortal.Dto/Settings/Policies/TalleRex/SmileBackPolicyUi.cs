/*
 * Holds integration settings: an enable flag, a client id and a user name, plus a client secret
 * and a password, each beside a use-existing flag that starts true.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SmileBackPolicyUi : PolicyUiBase
{
	public bool IntegrationEnabled { get; set; }

	public string? ClientId { get; set; }

	public bool UseExistingClientSecret { get; set; } = true;

	[WriteOnlySecret]
	public string? ClientSecret { get; set; }

	public string? UserName { get; set; }

	public bool UseExistingPassword { get; set; } = true;

	[WriteOnlySecret]
	public string? Password { get; set; }
}
