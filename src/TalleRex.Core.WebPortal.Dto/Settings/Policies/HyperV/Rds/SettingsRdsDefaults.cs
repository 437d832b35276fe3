/*
 * Holds default session settings as a policy: boolean switches, three optional session limits, a
 * broken-connection action, a monitor count, optional security and encryption choices, and
 * redirection options.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;

public class SettingsRdsDefaults : PolicyUiBase
{
	public bool EasyPrintDriverEnabled { get; set; }

	public bool AuthenticateUsingNla { get; set; }

	/// <summary>
	/// The three limits are nullable, so an unset limit stays distinct from any set value.
	/// </summary>
	public SessionLimit? DisconnectedSessionLimit { get; set; }

	public SessionLimit? ActiveSessionLimit { get; set; }

	public SessionLimit? IdleSessionLimit { get; set; }

	public BrokenConnectionActionValuesUi BrokenConnectionAction { get; set; }

	public bool AutomaticReconnectionEnabled { get; set; }

	public bool TemporaryFoldersDeletedOnExit { get; set; }

	public bool TemporaryFoldersPerSession { get; set; }

	public bool ClientPrinterRedirected { get; set; }

	public bool ClientPrinterAsDefault { get; set; }

	/// <summary>
	/// No range is enforced here, so zero or a negative count is accepted as given.
	/// </summary>
	public int MaxRedirectedMonitors { get; set; }

	/// <summary>
	/// SecurityLayer and EncryptionLevel are nullable, while BrokenConnectionAction and
	/// RedirectionOptions are not and take their enum defaults when unset.
	/// </summary>
	public SecurityLayerValuesUi? SecurityLayer { get; set; }

	public EncryptionLevelUi? EncryptionLevel { get; set; }

	public ClientDeviceRedirectionOptionValuesUi RedirectionOptions { get; set; }
}
