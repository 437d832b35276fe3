/*
 * Target OS of an Intune app, where None is 0 and Win is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
public enum IntuneAppOsUi
{
    None = 0,
    Win = 1
}
