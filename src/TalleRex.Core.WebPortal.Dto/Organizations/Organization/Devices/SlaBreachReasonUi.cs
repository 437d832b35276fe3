using System;
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
/// <summary>
/// Each reason is a separate bit, so they combine; Overdue | Health is 5.
/// </summary>
[Flags]
public enum SlaBreachReasonUi
{
    None = 0,
    Overdue = 1 << 0,
    Failing = 1 << 1,
    Health = 1 << 2,
    OsTooOld = 1 << 3,
    RebootPastSla = 1 << 4,
    HasUnapprovedPatches = 1 << 5,
    DaysNoSuccess = 1 << 6,
    OutdatedOver24h = 1 << 7,
    PushBlocked = 1 << 8,
    /// <summary>The names the device list's breach check uses (DevicesService.DeviceStatus), on the bits above.</summary>
    PatchSlaBreached = Overdue,
    SlaExceeded = Failing,
    WindowsUpdateError = Health,
}
