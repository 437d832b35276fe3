namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's AzureConsentApprovalsController, called by the client through its proxy.
    /// </summary>
    public interface IAzureConsentApprovalsController
    {
        Task<TablePagedDataUi<AzureConsentApprovalUi>> GetPendingApprovalsPaged(TableSearchPagedFilter filter);

        Task<AzureConsentApprovalUi> GetApprovalDetail(int id);

        Task<bool> CanApprove(int id);

        Task Approve(int id, string comment);

        Task Deny(int id, string comment);
    }
}
