/*
 * Unmanaged device filters: All (0), then members 1 to 4 for no-contact thresholds of 45, 90, 180
 * and 365.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum UnmanagedDevicesFilterUi
{
    All = 0,
    NoContact45 = 1,
    NoContact90 = 2,
    NoContact180 = 3,
    NoContact365 = 4
}
