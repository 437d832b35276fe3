using System;
using System.Data;
using System.Threading.Tasks;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.OperatingSystems
{
    public interface IOperatingSystemController
    {
        DataSet GetRawOdbcSourcesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
        string[] GetInstalledOdbcDrivers(int packageId);
        List<SystemDSN> GetOdbcSources(int packageId, bool recursive);
        SystemDSN GetOdbcSource(int itemId);
        int AddOdbcSource(SystemDSN item);
        int UpdateOdbcSource(SystemDSN item);
        int DeleteOdbcSource(int itemId);
        bool CheckFileServicesInstallation(int serviceId);
    }
}
