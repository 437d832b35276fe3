/*
 * Maps a ServiceWatchDateRangePeriod to a pair of local dates whose end is always midnight after
 * today, so the range covers all of today with an exclusive end; any period not matched falls back
 * to the last 30 days.
 */
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public static class ServiceWatchDateRangeHelper
{
    public static (DateTime dateFrom, DateTime dateTo) GetDatesByServiceWatchDateRangePeriod(
        ServiceWatchDateRangePeriod period, DayOfWeek weekStartsOn)
    {
        var today = DateTime.Today;

        return period switch
        {
            ServiceWatchDateRangePeriod.ThisWeek =>
                (GetStartOfWeek(today, weekStartsOn), today.AddDays(1)),
            ServiceWatchDateRangePeriod.Last7Days =>
                (today.AddDays(-6), today.AddDays(1)),
            ServiceWatchDateRangePeriod.Last30Days =>
                (today.AddDays(-29), today.AddDays(1)),
            ServiceWatchDateRangePeriod.Last6Months =>
                (today.AddMonths(-6).Date, today.AddDays(1)),
            ServiceWatchDateRangePeriod.ThisYear =>
                (new DateTime(today.Year, 1, 1), today.AddDays(1)),
            _ =>
                (today.AddDays(-29), today.AddDays(1))
        };
    }

    private static DateTime GetStartOfWeek(DateTime date, DayOfWeek weekStartsOn)
    {
        // Adding 7 keeps the difference in 0..6: for a Sunday with weeks starting Monday, (0 - 1 +
        // 7) % 7 = 6, so the start is six days back.
        var diff = (date.DayOfWeek - weekStartsOn + 7) % 7;
        return date.AddDays(-diff);
    }
}
