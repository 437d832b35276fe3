/*
 * Settings platforms with the same numbers as IntuneCompliancePlatformTypeUi, less All.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum IntuneSettingsPlatformTypeUi
{
    Windows = 0,
    Mac = 1,
    iOS = 2,
    Android = 3
}
