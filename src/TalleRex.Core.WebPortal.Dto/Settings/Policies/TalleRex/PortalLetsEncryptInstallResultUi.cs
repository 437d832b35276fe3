/*
 * Reports an install outcome as a success flag, an optional error description and an error code
 * list that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class PortalLetsEncryptInstallResultUi
{
	public bool IsSuccess { get; set; }

	public string? ErrorDescription { get; set; }

	public List<string> ErrorCodes { get; set; } = new();
}
