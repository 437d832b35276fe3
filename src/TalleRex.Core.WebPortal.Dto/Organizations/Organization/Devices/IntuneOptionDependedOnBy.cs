namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Names a setting that depends on an option, and whether that dependency is required.
/// </summary>
public class IntuneOptionDependedOnBy
{
	public string SettingId { get; set; }

	public bool Required { get; set; }
}
