namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// One setting in an Intune device profile: its id and the instance holding its value.
/// </summary>
public class IntuneDeviceProfileSettingUi
{
	public string Id { get; set; }

	public IntuneSettingInstanceUi SettingInstance { get; set; }
}
