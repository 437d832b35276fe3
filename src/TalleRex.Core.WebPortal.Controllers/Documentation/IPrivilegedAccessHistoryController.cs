namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

    /// <summary>
    /// Actions of the WebPortal server's PrivilegedAccessHistoryController, called by the client through its proxy.
    /// </summary>
    public interface IPrivilegedAccessHistoryController
    {
        Task<TablePagedDataUi<PamRequestHistoryRow>> GetPamRequestsHistory(PamRequestsHistoryPagedFilter filter);

        Task<TablePagedDataUi<PamUserActionsHistoryRow>> GetPamUserActionsHistory(PamActionsHistoryPagedFilter filter);
    }
}
