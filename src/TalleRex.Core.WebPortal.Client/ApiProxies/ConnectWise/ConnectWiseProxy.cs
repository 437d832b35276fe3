/*
 * Implements the controller interface on the client by turning each method into an HTTP POST
 * through the Post and PostNullable helpers inherited from ProxyBase. This class keeps no state of
 * its own beyond what the base constructor keeps. Every route is the fixed prefix
 * "ConnectWise/ConnectWise/" followed by the nameof of the matching interface member, so a route
 * changes whenever that member is renamed. Each operation comes as a pair: a short overload, and
 * one that also forwards a nullable CancellationToken and TimeSpan timeout to the same helper.
 * Arguments travel as one bare value, as an anonymous object, or as an empty object when there are
 * none.
 */
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.ConnectWise
{
    /// <summary>
    /// The class both derives from ProxyBase over the controller interface and implements that
    /// interface itself, so it can be handed to any code that expects the server contract. Every
    /// member the interface declares has to be implemented here, or the class will not compile.
    /// </summary>
    public class ConnectWiseProxy : ProxyBase<IConnectWiseController>, IConnectWiseController
    {
        /// <summary>
        /// Only passes the HTTP client factory and the navigation manager to the base class. This
        /// type has no fields, so all request setup and response handling lives in ProxyBase.
        /// </summary>
        public ConnectWiseProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager) { }

        /// <summary>
        /// Parameterless calls still send new { }, an empty object, rather than no argument at all.
        /// nameof yields only the simple member name, so both overloads post to the same route; the
        /// server endpoint has to keep that exact name.
        /// </summary>
        public async Task<bool> IsConnectWiseIntegrationEnabled() =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.IsConnectWiseIntegrationEnabled), new { });

        /// <summary>
        /// The cancellationToken and timeout are forwarded to Post unchanged and without checks.
        /// What a null token or a null timeout means is decided by ProxyBase, not here.
        /// </summary>
        public async Task<bool> IsConnectWiseIntegrationEnabled(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.IsConnectWiseIntegrationEnabled), new { }, cancellationToken, timeout);

        public async Task<bool> UserHaveAccessToEditConnectWiseCompanyId() =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.UserHaveAccessToEditConnectWiseCompanyId), new { });

        public async Task<bool> UserHaveAccessToEditConnectWiseCompanyId(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.UserHaveAccessToEditConnectWiseCompanyId), new { }, cancellationToken, timeout);

        /// <summary>
        /// Like the other flag checks, this sends an empty body and reads a bool result. No user id
        /// is carried in the body.
        /// </summary>
        public async Task<bool> UserHaveAccessToEditEmsSettingHideDataFromAdminReport() =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.UserHaveAccessToEditEmsSettingHideDataFromAdminReport), new { });

        public async Task<bool> UserHaveAccessToEditEmsSettingHideDataFromAdminReport(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.UserHaveAccessToEditEmsSettingHideDataFromAdminReport), new { }, cancellationToken, timeout);

        /// <summary>
        /// These two overloads are the only methods in the class that go through PostNullable
        /// instead of Post. The userId is posted bare, and the string result comes back from that
        /// helper as is.
        /// </summary>
        public async Task<string> GetUserConnectWiseCompanyId(int userId) =>
            await PostNullable<string>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetUserConnectWiseCompanyId), userId);

        public async Task<string> GetUserConnectWiseCompanyId(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await PostNullable<string>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetUserConnectWiseCompanyId), userId, cancellationToken, timeout);

        /// <summary>
        /// The email string is handed to Post bare rather than wrapped in an anonymous object. The
        /// same holds for every method here that passes a single userId, boardId or request model.
        /// </summary>
        public async Task<bool> IsCwMember(string email) =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.IsCwMember), email);

        public async Task<bool> IsCwMember(string email, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.IsCwMember), email, cancellationToken, timeout);

        /// <summary>
        /// An anonymous object takes its property names from the variables, so this body has
        /// members named userId and hardReload. For example, GetTicketsCount(42) sends userId = 42
        /// and hardReload = false. Renaming a parameter renames the property the server receives.
        /// </summary>
        public async Task<IDictionary<TicketScoresUi, double>> GetTicketsCount(int userId, bool hardReload = false) =>
            await Post<IDictionary<TicketScoresUi, double>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetTicketsCount), new { userId, hardReload });

        /// <summary>
        /// The long overload declares no defaults, so a caller that wants a token or a timeout must
        /// also pass hardReload explicitly.
        /// </summary>
        public async Task<IDictionary<TicketScoresUi, double>> GetTicketsCount(int userId, bool hardReload, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IDictionary<TicketScoresUi, double>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetTicketsCount), new { userId, hardReload }, cancellationToken, timeout);

        /// <summary>
        /// Unlike GetTicketsCount, this variant sends only the bare userId and has no hardReload
        /// flag, although it returns the same dictionary type from a different route.
        /// </summary>
        public async Task<IDictionary<TicketScoresUi, double>> GetTicketsCountByUserId(int userId) =>
            await Post<IDictionary<TicketScoresUi, double>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetTicketsCountByUserId), userId);

        public async Task<IDictionary<TicketScoresUi, double>> GetTicketsCountByUserId(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IDictionary<TicketScoresUi, double>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetTicketsCountByUserId), userId, cancellationToken, timeout);

        /// <summary>
        /// The compiler fills in optional-parameter defaults at the call site, based on the static
        /// type being called. A call through ConnectWiseProxy gets false here, while a call through
        /// the interface gets whatever default the interface declares.
        /// </summary>
        public async Task<IDictionary<string, int>> GetTicketsCountByClients(int userId, bool hardReload = false) =>
            await Post<IDictionary<string, int>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetTicketsCountByClients), new { userId, hardReload });

        public async Task<IDictionary<string, int>> GetTicketsCountByClients(int userId, bool hardReload, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IDictionary<string, int>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetTicketsCountByClients), new { userId, hardReload }, cancellationToken, timeout);

        public async Task<IEnumerable<TicketTypeUi>> GetOpenTicketTypes(int userId) =>
            await Post<IEnumerable<TicketTypeUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetOpenTicketTypes), userId);

        public async Task<IEnumerable<TicketTypeUi>> GetOpenTicketTypes(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<TicketTypeUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetOpenTicketTypes), userId, cancellationToken, timeout);

        /// <summary>
        /// GetSlaValues and GetSlaValuesByUserId send the same bare userId and return the same
        /// dictionary type. They differ only in the route name they post to.
        /// </summary>
        public async Task<IDictionary<string, string>> GetSlaValues(int userId) =>
            await Post<IDictionary<string, string>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSlaValues), userId);

        public async Task<IDictionary<string, string>> GetSlaValues(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IDictionary<string, string>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSlaValues), userId, cancellationToken, timeout);

        public async Task<IDictionary<string, string>> GetSlaValuesByUserId(int userId) =>
            await Post<IDictionary<string, string>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSlaValuesByUserId), userId);

        public async Task<IDictionary<string, string>> GetSlaValuesByUserId(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IDictionary<string, string>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSlaValuesByUserId), userId, cancellationToken, timeout);

        /// <summary>
        /// The request model is posted whole, and the reply is read as a TablePagedDataUi of SLA
        /// rows. Paging values travel inside the model, not as separate arguments.
        /// </summary>
        public async Task<TablePagedDataUi<SlaModelUi>> GetSlaTicketDetails(SlaTicketDetailsRequestModel model) =>
            await Post<TablePagedDataUi<SlaModelUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSlaTicketDetails), model);

        public async Task<TablePagedDataUi<SlaModelUi>> GetSlaTicketDetails(SlaTicketDetailsRequestModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<SlaModelUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSlaTicketDetails), model, cancellationToken, timeout);

        /// <summary>
        /// All four values are always present in the anonymous object, even when they are null. For
        /// example, GetSystemMembersWithTicketDetails(5) sends userId = 5 with dateFrom, dateTo and
        /// owner all null. How those nulls are written to the request is up to Post.
        /// </summary>
        public async Task<IEnumerable<ConnectWiseSystemMemberUi>> GetSystemMembersWithTicketDetails(int userId, DateTime? dateFrom = null, DateTime? dateTo = null, string? owner = null) =>
            await Post<IEnumerable<ConnectWiseSystemMemberUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSystemMembersWithTicketDetails), new { userId, dateFrom, dateTo, owner });

        public async Task<IEnumerable<ConnectWiseSystemMemberUi>> GetSystemMembersWithTicketDetails(int userId, DateTime? dateFrom, DateTime? dateTo, string? owner, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<ConnectWiseSystemMemberUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSystemMembersWithTicketDetails), new { userId, dateFrom, dateTo, owner }, cancellationToken, timeout);

        /// <summary>
        /// This is the only date-range query with no user id. Both nullable dates are sent even
        /// when they are null, and neither has a default, so callers must always supply both.
        /// </summary>
        public async Task<IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>> GetSystemMembersWithCheckInDetails(DateTime? dateFrom, DateTime? dateTo) =>
            await Post<IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSystemMembersWithCheckInDetails), new { dateFrom, dateTo });

        public async Task<IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>> GetSystemMembersWithCheckInDetails(DateTime? dateFrom, DateTime? dateTo, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSystemMembersWithCheckInDetails), new { dateFrom, dateTo }, cancellationToken, timeout);

        public async Task<IEnumerable<ConnectWiseBoardsUi>> GetBoards() =>
            await Post<IEnumerable<ConnectWiseBoardsUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetBoards), new { });

        public async Task<IEnumerable<ConnectWiseBoardsUi>> GetBoards(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<ConnectWiseBoardsUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetBoards), new { }, cancellationToken, timeout);

        /// <summary>
        /// The boardId is posted bare, so the server receives a single integer rather than an
        /// object with a named property.
        /// </summary>
        public async Task<IEnumerable<ConnectWiseBoardStatusUi>> GetBoardStatuses(int boardId) =>
            await Post<IEnumerable<ConnectWiseBoardStatusUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetBoardStatuses), boardId);

        public async Task<IEnumerable<ConnectWiseBoardStatusUi>> GetBoardStatuses(int boardId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<ConnectWiseBoardStatusUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetBoardStatuses), boardId, cancellationToken, timeout);

        public async Task<IEnumerable<ConnectWisePriorityUi>> GetPriorities() =>
            await Post<IEnumerable<ConnectWisePriorityUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetPriorities), new { });

        public async Task<IEnumerable<ConnectWisePriorityUi>> GetPriorities(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<ConnectWisePriorityUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetPriorities), new { }, cancellationToken, timeout);

        /// <summary>
        /// The result is keyed by DayOfWeek and holds whatever entries Post deserializes from the
        /// reply. This method adds no days and fills in no zeros.
        /// </summary>
        public async Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId) =>
            await Post<IDictionary<DayOfWeek, int>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetResolvedTicketsWeekCount), userId);

        public async Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IDictionary<DayOfWeek, int>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetResolvedTicketsWeekCount), userId, cancellationToken, timeout);

        /// <summary>
        /// This is another empty-body flag check, posted to its own route under the same fixed
        /// prefix.
        /// </summary>
        public async Task<bool> IsSmileBackIntegrationEnabled() =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.IsSmileBackIntegrationEnabled), new { });

        public async Task<bool> IsSmileBackIntegrationEnabled(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.IsSmileBackIntegrationEnabled), new { }, cancellationToken, timeout);

        /// <summary>
        /// Here dateFrom and dateTo are non-nullable, unlike in the system-member queries, so a
        /// concrete range is always sent. Only company is optional, and it defaults to null.
        /// </summary>
        public async Task<SmileBackDataUi> GetSmileBackData(int userId, DateTime dateFrom, DateTime dateTo, string? company = null) =>
            await Post<SmileBackDataUi>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSmileBackData), new { userId, dateFrom, dateTo, company });

        public async Task<SmileBackDataUi> GetSmileBackData(int userId, DateTime dateFrom, DateTime dateTo, string? company, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<SmileBackDataUi>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSmileBackData), new { userId, dateFrom, dateTo, company }, cancellationToken, timeout);

        /// <summary>
        /// The export comes back through the same generic Post as the data calls, with byte[] as
        /// the target type. Nothing here inspects, names or saves the bytes.
        /// </summary>
        public async Task<byte[]> ExportSLADetailsToExcel(ExportSlaDetailsModel model) =>
            await Post<byte[]>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.ExportSLADetailsToExcel), model);

        public async Task<byte[]> ExportSLADetailsToExcel(ExportSlaDetailsModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<byte[]>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.ExportSLADetailsToExcel), model, cancellationToken, timeout);

        /// <summary>
        /// The userId is int? and is passed bare, so a null userId reaches Post as a null argument
        /// rather than being left out.
        /// </summary>
        public async Task<IEnumerable<SchedulingGroupMemberLiteUi>> GetAllSystemMembersLight(int? userId) =>
            await Post<IEnumerable<SchedulingGroupMemberLiteUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetAllSystemMembersLight), userId);

        public async Task<IEnumerable<SchedulingGroupMemberLiteUi>> GetAllSystemMembersLight(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<SchedulingGroupMemberLiteUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetAllSystemMembersLight), userId, cancellationToken, timeout);

        /// <summary>
        /// This is a parameterless list query; like every call without arguments, it sends new { }
        /// as the body.
        /// </summary>
        public async Task<IEnumerable<ConnectWiseCompanyUi>> GetCompanies() =>
            await Post<IEnumerable<ConnectWiseCompanyUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetCompanies), new { });

        public async Task<IEnumerable<ConnectWiseCompanyUi>> GetCompanies(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<IEnumerable<ConnectWiseCompanyUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetCompanies), new { }, cancellationToken, timeout);

        /// <summary>
        /// The body has the same four properties as GetSmileBackData. Company is optional and is
        /// sent as null when it is omitted.
        /// </summary>
        public async Task<SentimentWidgetDataUi> GetSentimentWidgetData(int userId, DateTime dateFrom, DateTime dateTo, string? company = null) =>
            await Post<SentimentWidgetDataUi>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSentimentWidgetData), new { userId, dateFrom, dateTo, company });

        public async Task<SentimentWidgetDataUi> GetSentimentWidgetData(int userId, DateTime dateFrom, DateTime dateTo, string? company, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<SentimentWidgetDataUi>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetSentimentWidgetData), new { userId, dateFrom, dateTo, company }, cancellationToken, timeout);

        /// <summary>
        /// Takes the same four arguments, in the same anonymous-object shape, as
        /// GetSentimentWidgetData. One set of filter values can therefore drive both the widget
        /// query and this export.
        /// </summary>
        public async Task<byte[]> ExportNegativeSentimentTicketsToExcel(int userId, DateTime dateFrom, DateTime dateTo, string? company = null) =>
            await Post<byte[]>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.ExportNegativeSentimentTicketsToExcel), new { userId, dateFrom, dateTo, company });

        public async Task<byte[]> ExportNegativeSentimentTicketsToExcel(int userId, DateTime dateFrom, DateTime dateTo, string? company, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<byte[]>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.ExportNegativeSentimentTicketsToExcel), new { userId, dateFrom, dateTo, company }, cancellationToken, timeout);

        /// <summary>
        /// GetServiceWatchData(1, from, to) sends followUpThreshold = 3, oldTicketAgeDays = 14 and
        /// hardReload = false along with the dates. This class does not range-check those numbers,
        /// so zero or negative values are posted as they are.
        /// </summary>
        public async Task<ServiceWatchDataUi> GetServiceWatchData(int userId, DateTime dateFrom, DateTime dateTo, int followUpThreshold = 3, int oldTicketAgeDays = 14, bool hardReload = false) =>
            await Post<ServiceWatchDataUi>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchData), new { userId, dateFrom, dateTo, followUpThreshold, oldTicketAgeDays, hardReload });

        /// <summary>
        /// The property names in this anonymous object match the short overload exactly. Keeping
        /// them identical is what makes both overloads reach the server with the same body shape.
        /// </summary>
        public async Task<ServiceWatchDataUi> GetServiceWatchData(int userId, DateTime dateFrom, DateTime dateTo, int followUpThreshold, int oldTicketAgeDays, bool hardReload, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ServiceWatchDataUi>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchData), new { userId, dateFrom, dateTo, followUpThreshold, oldTicketAgeDays, hardReload }, cancellationToken, timeout);

        /// <summary>
        /// The three detail calls below all share ServiceWatchDetailRequestModel and the paged
        /// ServiceWatchTicketUi result. They differ only in the nameof route, so one request object
        /// can be reused across them.
        /// </summary>
        public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchMissedDetails(ServiceWatchDetailRequestModel model) =>
            await Post<TablePagedDataUi<ServiceWatchTicketUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchMissedDetails), model);

        public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchMissedDetails(ServiceWatchDetailRequestModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<ServiceWatchTicketUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchMissedDetails), model, cancellationToken, timeout);

        public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchFollowUpsDetails(ServiceWatchDetailRequestModel model) =>
            await Post<TablePagedDataUi<ServiceWatchTicketUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchFollowUpsDetails), model);

        public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchFollowUpsDetails(ServiceWatchDetailRequestModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<ServiceWatchTicketUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchFollowUpsDetails), model, cancellationToken, timeout);

        public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchOldTicketsDetails(ServiceWatchDetailRequestModel model) =>
            await Post<TablePagedDataUi<ServiceWatchTicketUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchOldTicketsDetails), model);

        /// <summary>
        /// As in every pair, the only change from the short overload is the token and timeout added
        /// to the Post call.
        /// </summary>
        public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchOldTicketsDetails(ServiceWatchDetailRequestModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<ServiceWatchTicketUi>>("ConnectWise/ConnectWise/" + nameof(IConnectWiseController.GetServiceWatchOldTicketsDetails), model, cancellationToken, timeout);
    }
}
