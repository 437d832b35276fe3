/*
 * Reports how many usages a named quota has within one package, together with a user name.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanQuotaUsageUi
{
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string Username { get; set; }
    public string QuotaName { get; set; }
    public int Usages { get; set; }
}
