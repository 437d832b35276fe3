/*
 * Reports install progress as a state value, an optional error description and an error code list
 * that starts empty rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class PortalLetsEncryptInstallStatusUi
{
	public PortalLetsEncryptInstallStateUi State { get; set; }

	public string? ErrorDescription { get; set; }

	public List<string> ErrorCodes { get; set; } = new();
}
