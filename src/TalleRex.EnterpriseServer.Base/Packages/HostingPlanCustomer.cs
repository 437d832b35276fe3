namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A space built on a hosting plan, with the customer's company.
/// </summary>
public class HostingPlanCustomer
{
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string CompanyName { get; set; }
}
