namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The free space of a device's selected drives: Warning when one is at or below its threshold, Error when one is
/// within 10 points above it, Success otherwise; Unknown without the agent's disk list.
/// </summary>
public enum DeviceSpaceStatusUi
{
    Unknown,
    Success,
    Warning,
    Error,
}
