/*
 * Returns an operation's integer result and error name, plus a DataSet of quotas that were
 * exceeded.
 */
using System.Data;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanResultUi
{
    public int Result { get; set; }
    public string ErrorName { get; set; }
    public DataSet ExceedingQuotas { get; set; }
}
