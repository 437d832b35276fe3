namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Servers;

    /// <summary>
    /// Actions of the WebPortal server's SystemProcessesController, called by the client through its proxy.
    /// </summary>
    public interface ISystemProcessesController
    {
        Task<TablePagedDataUi<SystemProcessesEntryUi>> GetSystemProcesses(int serverId, string filterValue);

        Task TerminateSystemProcess(int serverId, int pid);
    }
}
