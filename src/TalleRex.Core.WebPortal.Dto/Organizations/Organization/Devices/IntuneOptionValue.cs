namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Wraps the string value of an Intune option.
/// </summary>
public class IntuneOptionValue
{
	public string Value { get; set; }
}
