/*
 * Filters numbered 0 to 4; a value is the member's position, not the number in its name, so
 * NoLogin90 is 2.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;

public enum NoLoginFilterUi
{
    All = 0,
    NoLogin45 = 1,
    NoLogin90 = 2,
    NoLogin180 = 3,
    NoLogin365 = 4
}
