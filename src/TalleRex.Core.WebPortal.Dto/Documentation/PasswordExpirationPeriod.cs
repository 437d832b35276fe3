/*
 * Expiry periods valued in hours, so OneWeek is 168.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public enum PasswordExpirationPeriod
{
    FourHours = 4,
    EightHours = 8,
    SixteenHours = 16,
    OneDay = 24,
    ThreeDays = 72,
    OneWeek = 168
}
