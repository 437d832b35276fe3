/*
 * Holds virtual server defaults as settable properties with no logic: CPU values and paths as
 * strings, library items as arrays, disk type, start and stop actions, and a nested password
 * policy. Most settings have a companion MustProvision string, and further MustProvision strings
 * cover host, pool, cloud, network adapters and volumes, which have no value property here.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

/// <summary>
/// Virtual server defaults: CPU, templates, disks, host names and start and stop actions.
/// </summary>
public class VirtualPrivateServersPolicyUi : PolicyUiBase
{
	/// <summary>
	/// CPU values are kept as text.
	/// </summary>
	public string CpuLimit { get; set; }

	/// <summary>
	/// CpuLimit, CpuReserve and CpuWeight share the single MustProvisionCpu string below.
	/// </summary>
	public string CpuReserve { get; set; }

	public string CpuWeight { get; set; }

	public string OsTemplatesPath { get; set; }

	/// <summary>
	/// No default array is created, unlike PasswordPolicy, so this stays null until assigned.
	/// </summary>
	public LibraryItemUi[] OsTemplates { get; set; }

	public VirtualDiskType VirtualDiskType { get; set; }

	public string HostnamePattern { get; set; }

	public StopAction StopAction { get; set; }

	public StartAction StartAction { get; set; }

	/// <summary>
	/// Plain int; no unit is stated here.
	/// </summary>
	public int StartupDelay { get; set; }

	/// <summary>
	/// Initialised to a new instance, so a freshly built policy has a password policy object
	/// without any setup.
	/// </summary>
	public PasswordPolicyExtendedUi PasswordPolicy { get; set; } = new();
	public string MustProvisionOnHostname { get; set; }
	public string MustProvisionOnHost { get; set; }
	public string MustProvisionOnPool { get; set; }
	public string MustProvisionOnCloud { get; set; }
	public string MustProvisionNetworkAdapters { get; set; }
	public string MustProvisionVolumes { get; set; }
	public string MustProvisionCpu { get; set; }
	public string MustProvisionOsTemplates { get; set; }
	public string MustProvisionOsTemplatesPath { get; set; }
	/// <summary>
	/// The DVD library strings sit here without matching DVD properties;
	/// VirtualPrivateServersPolicyModel adds the lists and path.
	/// </summary>
	public string MustProvisionDvdLibrary { get; set; }
	public string MustProvisionDvdLibraryPath { get; set; }
	public string MustProvisionScvmmDvdLibrary { get; set; }
	public string MustProvisionVirtualDiskType { get; set; }
	public string MustProvisionHostnamePattern { get; set; }
	public string MustProvisionStopAction { get; set; }
	public string MustProvisionStartAction { get; set; }
	public string MustProvisionStartupDelay { get; set; }
}
