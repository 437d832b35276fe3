/*
 * Carries a library policy: an array of library items plus a path and two provisioning values, all
 * held as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

public class DvdLibraryPolicyUi : PolicyUiBase, IDvdLibraryPolicyUi
{
	public LibraryItemUi[] DvdLibrary { get; set; }

	public string DvdLibraryPath { get; set; }
	public string MustProvisionDvdLibrary { get; set; }
	public string MustProvisionDvdLibraryPath { get; set; }
}
