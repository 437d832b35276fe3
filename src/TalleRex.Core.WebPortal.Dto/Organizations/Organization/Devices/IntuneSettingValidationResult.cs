namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// The outcome of checking one Intune setting value, with the names of settings it is not
/// compatible with.
/// </summary>
public class IntuneSettingValidationResult
{
	public bool IsValid { get; set; }

	public string SettingName { get; set; }

	public string SettingValue { get; set; }

	public string[] NotCompatibleSettings { get; set; }
}
