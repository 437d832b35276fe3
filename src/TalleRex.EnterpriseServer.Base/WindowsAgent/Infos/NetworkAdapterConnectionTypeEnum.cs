namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// How a device's network adapter is connected, as the agent reports it.
/// </summary>
public enum NetworkAdapterConnectionTypeEnum
{
    Unknown = 0,
    Wired = 1,
    Wifi = 2,
    Virtual = 3
}
