/*
 * Key lifetimes in rising length, from TwoDays (0) to Year (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum UserlessKeyLifetimeUi
{
    TwoDays, Week, Month, HalfYear, Year
}
