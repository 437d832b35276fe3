namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// The shared shape for Intune device templates and agentless profiles: id, name, optional platform
/// and an array of template settings.
/// </summary>
public class IntuneDeviceBaseUi
{
	public int Id { get; set; }

	public string Name { get; set; }

	public IntuneSettingsPlatformTypeUi? Platform { get; set; }

	public IntuneDeviceTemplateSettingUi[] Settings { get; set; }
}
