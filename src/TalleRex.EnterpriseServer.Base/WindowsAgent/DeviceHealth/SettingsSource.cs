namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: settings source.
/// </summary>
public enum SettingsSource
{
    None,
    platform,
    OverrideHost,
}
