using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.Providers.Base.OS;
using System.Data;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esOperatingSystemsController
    {
        private readonly IOperatingSystemController _operatingSystemController;

        public esOperatingSystemsController(IOperatingSystemController operatingSystemController)
        {
            _operatingSystemController = operatingSystemController;
        }

        public DataSet GetRawOdbcSourcesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _operatingSystemController.GetRawOdbcSourcesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

        public string[] GetInstalledOdbcDrivers(int packageId) => _operatingSystemController.GetInstalledOdbcDrivers(packageId);

        public List<SystemDSN> GetOdbcSources(int packageId, bool recursive) => _operatingSystemController.GetOdbcSources(packageId, recursive);

        public SystemDSN GetOdbcSource(int itemId) => _operatingSystemController.GetOdbcSource(itemId);

        public int AddOdbcSource(SystemDSN item) => _operatingSystemController.AddOdbcSource(item);

        public int UpdateOdbcSource(SystemDSN item) => _operatingSystemController.UpdateOdbcSource(item);

        public int DeleteOdbcSource(int itemId) => _operatingSystemController.DeleteOdbcSource(itemId);

        public bool CheckFileServicesInstallation(int serviceId) => _operatingSystemController.CheckFileServicesInstallation(serviceId);
    }
}
