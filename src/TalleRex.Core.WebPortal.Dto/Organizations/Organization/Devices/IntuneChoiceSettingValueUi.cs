namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// The chosen value of an Intune choice setting, held as a string.
/// </summary>
public class IntuneChoiceSettingValueUi
{
	public string Value { get; set; }
}
