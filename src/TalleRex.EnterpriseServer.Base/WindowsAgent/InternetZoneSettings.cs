namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: internet zone settings; each zone is there from the start (the portal sets their logon by nested
/// initializers).
/// </summary>
public class InternetZoneSettings
{
    public InternetZoneSettingsValue Intranet { get; set; } = new();
    public InternetZoneSettingsValue Trusted { get; set; } = new();
    public InternetZoneSettingsValue Internet { get; set; } = new();
    public InternetZoneSettingsValue Restricted { get; set; } = new();
}
