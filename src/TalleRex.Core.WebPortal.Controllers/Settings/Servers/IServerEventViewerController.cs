namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Servers;

    /// <summary>
    /// Actions of the WebPortal server's ServerEventViewerController, called by the client through its proxy.
    /// </summary>
    public interface IServerEventViewerController
    {
        Task<TablePagedDataUi<SystemLogEntryUi>> GetSystemLogEntries(int serverId, EventViewerTablePagedFilter filter);

        Task<string[]> GetLogNames(int serverId);

        Task ClearEventLog(int serverId, string logName);
    }
}
