/*
 * Each value equals its count of hours, from OneHour = 1 to EightHours = 8, so FourHours is 4.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public enum TimeToLiveUi
{
    OneHour = 1,
    TwoHours = 2,
    ThreeHours = 3,
    FourHours = 4,
    FiveHours = 5,
    SixHours = 6,
    SevenHours = 7,
    EightHours = 8
}
