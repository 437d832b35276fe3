/*
 * Pay rate kinds; All's value 3 equals Hourly | Salary.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;

public enum RateTypeUi
{
    Hourly = 1,
    Salary = 2,
    All = 3
}
