using TalleRex.Base.Defer;
using TalleRex.EnterpriseServer.Base.PowerBi;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesReport;
using TalleRex.EnterpriseServer.Code.PowerBi;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPowerBi: passes each call on to the Power BI service, resolved at the first call.
/// </summary>
public class esPowerBiController
{
    private readonly Defer<IPowerBiController> _powerBiController;

    public esPowerBiController(Defer<IPowerBiController> powerBiController)
    {
        _powerBiController = powerBiController;
    }

    public PackageAddon[] GetPackageAddons() => _powerBiController.Value.GetPackageAddons();

    public Package[] GetPackages() => _powerBiController.Value.GetPackages();

    public Customer[] GetCustomers() => _powerBiController.Value.GetCustomers();

    public DeviceReportBase[] GetDevices() => _powerBiController.Value.GetDevices();

    public Task<OrganizationUserExtra[]> GetOrgUsers() => _powerBiController.Value.GetOrgUsers();

    public CustomersQuotasReportItem[] GetCustomersQuotasReport() => _powerBiController.Value.GetCustomersQuotasReport();
}
