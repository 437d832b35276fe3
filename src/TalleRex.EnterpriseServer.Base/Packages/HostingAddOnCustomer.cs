namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A space holding a hosting add-on, with the customer's company.
/// </summary>
public class HostingAddOnCustomer
{
    public string PackageName { get; set; }
    public string CompanyName { get; set; }
}
