/*
 * Adds to the virtual server policy the DVD library list and path from DvdLibraryPolicyUi and the
 * SCVMM DVD library list from ScvmmDvdLibraryPolicyUi, so a single object carries all three sets
 * of values.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

/// <summary>
/// Combines the VPS policy with both DVD library shapes so one model serves all three interfaces.
/// </summary>
public class VirtualPrivateServersPolicyModel : VirtualPrivateServersPolicyUi, IDvdLibraryPolicyUi, IScvmmDvdLibraryPolicyUi
{
	/// <summary>
	/// Same name and type as on DvdLibraryPolicyUi, and null until assigned.
	/// </summary>
	public LibraryItemUi[] DvdLibrary { get; set; }

	public string DvdLibraryPath { get; set; }

	/// <summary>
	/// Kept apart from DvdLibrary, so the two lists are set independently.
	/// </summary>
	public LibraryItemUi[] ScvmmDvdLibrary { get; set; }
	/// <summary>
	/// Same MustProvision names as declared on the base class and the two DVD library classes.
	/// </summary>
	public string MustProvisionOnHostname { get; set; }
	public string MustProvisionOnHost { get; set; }
	public string MustProvisionOnPool { get; set; }
	public string MustProvisionOnCloud { get; set; }
	public string MustProvisionNetworkAdapters { get; set; }
	public string MustProvisionVolumes { get; set; }
	public string MustProvisionCpu { get; set; }
	public string MustProvisionOsTemplates { get; set; }
	public string MustProvisionDvdLibrary { get; set; }
	public string MustProvisionScvmmDvdLibrary { get; set; }
	public string MustProvisionVirtualDiskType { get; set; }
	public string MustProvisionHostnamePattern { get; set; }
	public string MustProvisionStopAction { get; set; }
	public string MustProvisionStartAction { get; set; }
	public string MustProvisionStartupDelay { get; set; }
	public string MustProvisionOsTemplatesPath { get; set; }
	public string MustProvisionDvdLibraryPath { get; set; }
}
