namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// The logon choice for each of four zones: intranet, trusted, internet and restricted.
/// </summary>
public class InternetZoneSettingsUi
{
	/// <summary>
	/// Each zone starts as its own new value object, so a fresh instance has no null zone even
	/// though each Logon is still null.
	/// </summary>
	public InternetZoneSettingsValueUi Intranet { get; set; } = new InternetZoneSettingsValueUi();

	public InternetZoneSettingsValueUi Trusted { get; set; } = new InternetZoneSettingsValueUi();

	public InternetZoneSettingsValueUi Internet { get; set; } = new InternetZoneSettingsValueUi();

	public InternetZoneSettingsValueUi Restricted { get; set; } = new InternetZoneSettingsValueUi();
}
