using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Per-day Azure costs of a billing period, stacked by data set.
/// </summary>
public class PerDayStackData
{
    public DateTime BillingPeriodStartDate { get; set; }
    public List<StackData> DataSets { get; set; }
    public string Currency { get; set; }
}
