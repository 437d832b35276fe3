/*
 * Per-day stacked chart data for one billing period: named data series and their currency.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class PerDayStackDataUi
    {
        public DateTime BillingPeriodStartDate { get; set; }

        public List<StackDataUi>? DataSets { get; set; }
        public string Currency { get; set; }
    }
}
