/*
 * Series for a spending chart over one billing period: limit, budget and currency, plus
 * month-to-date and forecast values with matching margin and external-cost margin series.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class BurnRateDataUi
    {
        public DateTime BillingPeriodStartDate { get; set; }
        public double SystemwideLimit { get; set; }
        public double Budget { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// None of the lists is initialised here, so each stays null until it is assigned.
        /// </summary>
        public List<double> MonthToDateValues { get; set; }
        public List<double> ForecastValues { get; set; }

        public List<double> MonthToDateMargins { get; set; }
        public List<double> ForecastMargins { get; set; }

        public List<double> ExtCostMargins { get; set; }
        public List<double> ForecastExtCostMargins { get; set; }
    }
}
