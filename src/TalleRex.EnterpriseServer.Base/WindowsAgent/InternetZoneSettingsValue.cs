namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: internet zone settings value.
/// </summary>
public class InternetZoneSettingsValue
{
    public InternetZoneSettingsLogon? Logon { get; set; }
}
