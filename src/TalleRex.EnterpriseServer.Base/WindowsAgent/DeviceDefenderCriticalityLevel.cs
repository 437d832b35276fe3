namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device defender criticality level.
/// </summary>
public enum DeviceDefenderCriticalityLevel
{
    VeryHigh,
    High,
    Medium,
    Low,
}
