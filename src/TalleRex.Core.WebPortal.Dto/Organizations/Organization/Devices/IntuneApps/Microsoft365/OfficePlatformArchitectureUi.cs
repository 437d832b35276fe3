/*
 * Office platform architectures, with None as 0 and X86 to Neutral taking 1 to 4.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
public enum OfficePlatformArchitectureUi
{
    None = 0,
    X86 = 1,
    X64 = 2,
    Arm = 3,
    Neutral = 4,

}
