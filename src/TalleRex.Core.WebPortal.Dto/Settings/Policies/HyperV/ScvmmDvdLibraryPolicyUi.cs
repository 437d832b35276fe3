/*
 * Carries library items and a must-provision value, held as a string, for a second library policy.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

public class ScvmmDvdLibraryPolicyUi : PolicyUiBase, IScvmmDvdLibraryPolicyUi
{
	public LibraryItemUi[] ScvmmDvdLibrary { get; set; }
	public string MustProvisionScvmmDvdLibrary { get; set; }
}
