namespace TalleRex.Core.WebPortal.Controllers.ConnectWise
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.ConnectWise;
    using TalleRex.Core.WebPortal.Dto.SchedulingGroups;

    /// <summary>
    /// Actions of the WebPortal server's ConnectWiseController, called by the client through its proxy.
    /// </summary>
    public interface IConnectWiseController
    {
        Task<bool> IsConnectWiseIntegrationEnabled();

        Task<bool> UserHaveAccessToEditConnectWiseCompanyId();

        Task<bool> UserHaveAccessToEditEmsSettingHideDataFromAdminReport();

        Task<string> GetUserConnectWiseCompanyId(int userId);

        Task<bool> IsCwMember(string email);

        Task<IDictionary<TicketScoresUi, double>> GetTicketsCount(int userId, bool hardReload = false);

        Task<IDictionary<TicketScoresUi, double>> GetTicketsCountByUserId(int userId);

        Task<IDictionary<string, int>> GetTicketsCountByClients(int userId, bool hardReload = false);

        Task<IEnumerable<TicketTypeUi>> GetOpenTicketTypes(int userId);

        Task<IDictionary<string, string>> GetSlaValues(int userId);

        Task<IDictionary<string, string>> GetSlaValuesByUserId(int userId);

        Task<TablePagedDataUi<SlaModelUi>> GetSlaTicketDetails(SlaTicketDetailsRequestModel model);

        Task<IEnumerable<ConnectWiseSystemMemberUi>> GetSystemMembersWithTicketDetails(int userId, DateTime? dateFrom = null, DateTime? dateTo = null, string? owner = null);

        Task<IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>> GetSystemMembersWithCheckInDetails(DateTime? dateFrom, DateTime? dateTo);

        Task<IEnumerable<ConnectWiseBoardsUi>> GetBoards();

        Task<IEnumerable<ConnectWiseBoardStatusUi>> GetBoardStatuses(int boardId);

        Task<IEnumerable<ConnectWisePriorityUi>> GetPriorities();

        Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId);

        Task<bool> IsSmileBackIntegrationEnabled();

        Task<SmileBackDataUi> GetSmileBackData(int userId, DateTime dateFrom, DateTime dateTo, string? company = null);

        Task<byte[]> ExportSLADetailsToExcel(ExportSlaDetailsModel model);

        Task<IEnumerable<SchedulingGroupMemberLiteUi>> GetAllSystemMembersLight(int? userId);

        Task<IEnumerable<ConnectWiseCompanyUi>> GetCompanies();

        Task<SentimentWidgetDataUi> GetSentimentWidgetData(int userId, DateTime dateFrom, DateTime dateTo, string? company = null);

        Task<byte[]> ExportNegativeSentimentTicketsToExcel(int userId, DateTime dateFrom, DateTime dateTo, string? company = null);

        Task<ServiceWatchDataUi> GetServiceWatchData(int userId, DateTime dateFrom, DateTime dateTo, int followUpThreshold = 3, int oldTicketAgeDays = 14, bool hardReload = false);

        Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchMissedDetails(ServiceWatchDetailRequestModel model);

        Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchFollowUpsDetails(ServiceWatchDetailRequestModel model);

        Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchOldTicketsDetails(ServiceWatchDetailRequestModel model);
    }
}
