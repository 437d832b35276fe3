/*
 * Date ranges to choose from, with explicit values 0 to 4.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

public enum ServiceWatchDateRangePeriod
{
    ThisWeek = 0,
    Last7Days = 1,
    Last30Days = 2,
    Last6Months = 3,
    ThisYear = 4
}
