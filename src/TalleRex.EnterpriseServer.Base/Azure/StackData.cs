using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// One named series of per-day values of a stacked chart.
/// </summary>
public class StackData
{
    public string StackName { get; set; }
    public List<double> Data { get; set; }
}
