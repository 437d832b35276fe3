namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the device reports that the devices table offers. A set of flags
/// (DevicesReportsGeneral combines BitLocker, BitLockerKeys and StoreApps and leaves out every
/// value whose flag the combination holds, the zero value among them).
/// </summary>
[Flags]
public enum DeviceReportType
{
    Unknown = 0,
    DevicesReport = 1 << 0,
    MissingUpdatesReport = 1 << 1,
    DeviceUnknownLocationsReport = 1 << 2,
    DevicesLocalUsersReport = 1 << 3,
    DevicesHardwareHashReport = 1 << 4,
    Universal = 1 << 5,
    MissingUpdates = 1 << 6,
    LocalUsers = 1 << 7,
    BitLocker = 1 << 8,
    BitLockerKeys = 1 << 9,
    StoreApps = 1 << 10,
}
