/*
 * Returns an error name, an integer code and a DataSet of exceeded quotas.
 */
using System.Data;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageResultUi
{
    public string ErrorName { get; set; }
    public int Code { get; set; }
    public DataSet ExceedingQuotas { get; set; }
}
