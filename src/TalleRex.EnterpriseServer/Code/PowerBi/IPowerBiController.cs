using TalleRex.EnterpriseServer.Base.PowerBi;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesReport;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.PowerBi;

/// <summary>
/// The data sets of the Power BI reporting export: packages and add-ons, customers, devices,
/// organization users and the customers' quotas.
/// </summary>
public interface IPowerBiController
{
    PackageAddon[] GetPackageAddons();
    Package[] GetPackages();
    Customer[] GetCustomers();
    DeviceReportBase[] GetDevices();
    Task<OrganizationUserExtra[]> GetOrgUsers();
    CustomersQuotasReportItem[] GetCustomersQuotasReport();
}
