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

	public string CpuReserve { get; set; }

	public string CpuWeight { get; set; }

	public string OsTemplatesPath { get; set; }

	public LibraryItemUi[] OsTemplates { get; set; }

	public VirtualDiskType VirtualDiskType { get; set; }

	public string HostnamePattern { get; set; }

	public StopAction StopAction { get; set; }

	public StartAction StartAction { get; set; }

	/// <summary>
	/// Plain int; no unit is stated here.
	/// </summary>
	public int StartupDelay { get; set; }

	public PasswordPolicyExtendedUi PasswordPolicy { get; set; } = new();
}
