/*
 * Compliance platforms numbered 0 to 3, with All set apart at -1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum IntuneCompliancePlatformTypeUi
{
    All = -1,
    Windows = 0,
    Mac = 1,
    iOS = 2,
    Android = 3
}
