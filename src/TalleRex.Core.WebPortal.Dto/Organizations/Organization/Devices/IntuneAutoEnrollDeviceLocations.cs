/*
 * Which locations Intune auto-enrollment covers: All (0), Selected (1) or None (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum IntuneAutoEnrollDeviceLocations
{
    All = 0,
    Selected = 1,
    None = 2
}
