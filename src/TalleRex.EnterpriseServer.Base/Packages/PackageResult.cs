using System.Collections.Generic;
using System.Data;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// Outcome of adding or changing a space, plan or add-on: a result code (negative on error), and the
/// quotas the change would exceed.
/// </summary>
public class PackageResult
{
    public int Result { get; set; }
    public string ErrorName { get; set; }
    public DataSet ExceedingQuotas { get; set; }
    public int StatusId { get; set; }
    public List<string> ErrorCodes { get; set; } = new List<string>();
    public string[] BlockedResources { get; set; }
}
