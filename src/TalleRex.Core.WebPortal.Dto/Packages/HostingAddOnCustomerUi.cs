/*
 * Pairs a package name with a company name, one entry per add-on customer listing.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingAddOnCustomerUi
{
    public string PackageName { get; set; }
    public string CompanyName { get; set; }
}
