namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: internet zone settings.
/// </summary>
public class InternetZoneSettings
{
    public InternetZoneSettingsValue Intranet { get; set; }
    public InternetZoneSettingsValue Trusted { get; set; }
    public InternetZoneSettingsValue Internet { get; set; }
    public InternetZoneSettingsValue Restricted { get; set; }
}
