using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// The portal's Let's Encrypt install status (TalleRexPoliciesController): the server's states under the names the
/// policy page polls for.
/// </summary>
public static partial class WebMapper
{
	public static partial PortalLetsEncryptInstallStatusUi ToPortalLetsEncryptInstallStatusUi(this PortalLetsEncryptInstallStatus source);

	/// <summary>
	/// Queued is the page's Started, Running its InProgress and Success its Completed; Failed and Unknown (an install
	/// never started, or forgotten by a restart of the server) keep their names.
	/// </summary>
	[MapEnumValue(PortalLetsEncryptInstallState.Queued, PortalLetsEncryptInstallStateUi.Started)]
	[MapEnumValue(PortalLetsEncryptInstallState.Running, PortalLetsEncryptInstallStateUi.InProgress)]
	[MapEnumValue(PortalLetsEncryptInstallState.Success, PortalLetsEncryptInstallStateUi.Completed)]
	private static partial PortalLetsEncryptInstallStateUi ToPortalLetsEncryptInstallStateUi(PortalLetsEncryptInstallState source);
}
