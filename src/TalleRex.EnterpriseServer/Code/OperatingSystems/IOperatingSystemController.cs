using System;
using System.Data;
using System.Threading.Tasks;
using TalleRex.Providers.Base.Common;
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

        int RebootSystem(int serverId);
        TerminalSession[] GetTerminalServicesSessions(int serverId);
        int CloseTerminalServicesSession(int serverId, int sessionId);
        SystemProcess[] GetSystemProcesses(int serverId);
        int TerminateSystemProcess(int serverId, int pid);
        SystemService[] GetSystemServices(int serverId);
        int ChangeSystemServiceStatus(int serverId, string id, SystemServiceStatus status);
        string[] GetLogNames(int serverId);
        SystemLogEntry[] GetLogEntries(int serverId, string logName);
        SystemLogEntriesPaged GetLogEntriesPaged(int serverId, string logName, int startRow, int maximumRows);
        SystemLogEntriesPaged GetLogEntriesPagedExt(int serverId, string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows);
        int ClearLog(int serverId, string logName);
    }
}
