using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// One named series of a stacked chart, a value per point.
/// </summary>
public class StackData
{
    public string StackName { get; set; }
    public List<double> Data { get; set; }
}
