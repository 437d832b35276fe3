namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// A simple Intune setting value held as a string.
/// </summary>
public class IntuneSimpleSettingValueUi
{
	public string Value { get; set; }
}
