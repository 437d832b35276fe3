namespace TalleRex.Core.WebPortal.Controllers.CheckIn
{

    using TalleRex.Core.WebPortal.Dto.Auth;
    using TalleRex.Core.WebPortal.Dto.CheckIn;
    using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's PtoRequestController, called by the client through its proxy.
    /// </summary>
    public interface IPtoRequestController
    {
        Task<RoleAccessTypeUi> GetRoleAccessToPtoRequest();

        Task CreatePtoRequest(PtoRequestCreateUi request);

        Task<TablePagedDataUi<PtoRequestUi>> GetPtoRequests(DataQueryOptionsUi queryOptions, bool loadPersonalRequests = true);

        Task<TablePagedDataUi<PtoRequestUi>> GetEmployeesPtoRequests(DataQueryOptionsUi queryOptions);

        Task<PtoApproveResultUi> ApprovePtoRequests(int[] ids);

        Task DeclinePtoRequests(int[] ids);

        Task CancelPtoRequests(CancelPtoRequestsUi request);

        Task<bool> HasPtoDateConflict(DateTime dateFrom, DateTime dateTo, int? excludeRequestId = null);

        Task<bool> IsCurrentUserPtoAuthorizer();
    }
}
