namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: device owner type enum.
/// </summary>
public enum DeviceOwnerTypeEnum
{
    None,
    Personal,
    Corporate,
}
