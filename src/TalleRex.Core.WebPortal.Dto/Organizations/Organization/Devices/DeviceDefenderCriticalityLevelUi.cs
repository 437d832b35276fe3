namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The criticality that Microsoft Defender for Endpoint gives a device (its criticalityLevel 0..3).
/// </summary>
public enum DeviceDefenderCriticalityLevelUi
{
    VeryHigh,
    High,
    Medium,
    Low,
}
