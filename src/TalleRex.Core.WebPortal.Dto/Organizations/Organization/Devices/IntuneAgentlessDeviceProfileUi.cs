namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// An Intune agentless device profile, adding an org item id and an optional ownership type to the
/// base fields.
/// </summary>
public class IntuneAgentlessDeviceProfileUi : IntuneDeviceBaseUi
{
	public int OrgItemId { get; set; }

	public IntuneDeviceOwnershipTypeUi? OwnershipType { get; set; }
}
