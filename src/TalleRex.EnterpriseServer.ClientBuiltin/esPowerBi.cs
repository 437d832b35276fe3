/*
 * Serves report data sets, such as packages, add-ons, customers, devices, organization users and
 * quota report items, through one esPowerBiController built from the Defer wrapper given to the
 * constructor. Five methods run a synchronous controller call through Task.Run. GetOrgUsersAsync
 * instead awaits the task the controller returns. Each method returns the controller's array as
 * is.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.PowerBi;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesReport;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.PowerBi;
using TalleRex.Base.Defer;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esPowerBi
    {
        private readonly esPowerBiController _base;

        /// <summary>
        /// The Defer wrapper is passed on as received and is not unwrapped here.
        /// </summary>
        public esPowerBi(Defer<IPowerBiController> powerBiController)
        {
            _base = new esPowerBiController(powerBiController);
        }

        public async Task<PackageAddon[]> GetPackageAddonsAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetPackageAddons();
            });
        }

        public async Task<Package[]> GetPackagesAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetPackages();
            });
        }

        public async Task<Customer[]> GetCustomersAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetCustomers();
            });
        }

        public async Task<DeviceReportBase[]> GetDevicesAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetDevices();
            });
        }

        /// <summary>
        /// Not wrapped in Task.Run, because GetOrgUsers already returns a task.
        /// </summary>
        public async Task<OrganizationUserExtra[]> GetOrgUsersAsync()
        {
            return await _base.GetOrgUsers();
        }

        public async Task<CustomersQuotasReportItem[]> GetCustomersQuotasReportAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetCustomersQuotasReport();
            });
        }
    }
}
