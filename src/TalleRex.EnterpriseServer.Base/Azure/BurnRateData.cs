using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// The burn-rate chart of an Azure billing period: month-to-date and forecast values and margins against the budget and limit.
/// </summary>
public class BurnRateData
{
    public DateTime BillingPeriodStartDate { get; set; }
    public double SystemwideLimit { get; set; }
    public double Budget { get; set; }
    public string Currency { get; set; }
    public List<double> MonthToDateValues { get; set; }
    public List<double> ForecastValues { get; set; }
    public List<double> MonthToDateMargins { get; set; }
    public List<double> ForecastMargins { get; set; }
    public List<double> ExtCostMargins { get; set; }
    public List<double> ForecastExtCostMargins { get; set; }
}
