namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's EmailActionApprovalsController, called by the client through its proxy.
    /// </summary>
    public interface IEmailActionApprovalsController
    {
        Task<EmailActionApprovalUi[]> GetApprovals(bool includeDecided);

        Task<SocIncidentUi[]> GetIncidents(bool includeDecided);

        Task Approve(int id, string comment);

        Task Decline(int id, string comment);

        Task<SocBulkDecisionUi> ApproveMany(int[] ids, string comment);

        Task<SocBulkDecisionUi> DeclineMany(int[] ids, string comment);
    }
}
