namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

/// <summary>
/// Combines the VPS policy with both DVD library shapes so one model serves all three interfaces.
/// </summary>
public class VirtualPrivateServersPolicyModel : VirtualPrivateServersPolicyUi, IDvdLibraryPolicyUi, IScvmmDvdLibraryPolicyUi
{
	public LibraryItemUi[] DvdLibrary { get; set; }

	public string DvdLibraryPath { get; set; }

	public LibraryItemUi[] ScvmmDvdLibrary { get; set; }
}
