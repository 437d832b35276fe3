namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// The logon choice for one zone, nullable so it can be left unset.
/// </summary>
public class InternetZoneSettingsValueUi
{
	public InternetZoneSettingsLogonUi? Logon { get; set; }
}
