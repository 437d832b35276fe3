/*
 * Page-size choices; each member's integer value equals its item count.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;

public enum ItemsPerPage
{
    Ten = 10,
    TwentyFive = 25,
    Fifty = 50,
    Hundred = 100
}
