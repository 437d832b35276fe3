namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: win agent settings type.
/// </summary>
public enum WinAgentSettingsType
{
    Workstation,
    Server,
    Custom,
    Default,
    SingleDeviceSetting,
    WinAgentSettingsDefault,
    WinAgentSettingsDevice,
}
