/*
 * Identifies one package by id and name together with a company name.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanCustomerUi
{
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string CompanyName { get; set; }
}
