/*
 * Serves the portal's ConnectWise and SmileBack data as authorized POST actions. Most actions
 * forward to Proxies.ConnectWise, turn the result into UI DTOs through mapper extensions, and keep
 * it in CacheService under a key built by GetUserContextForCache. That key joins the caller's
 * identity name with a user id, so entries are kept apart per caller and per target user; some
 * actions also add dates, owner, company, board or thresholds to the key. Actions with hardReload
 * remove their key before the lookup so the factory runs again. Paged lookups return an empty page
 * with zero total when the proxy gives null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ConnectWise;

using TalleRex.Core.WebPortal.Dto.SchedulingGroups;

using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.ConnectWise;

/// <summary>
/// [Authorize] makes every action require an authenticated caller. [controller] resolves to the
/// class name without its Controller suffix, so routes take the form
/// api/ConnectWise/ConnectWise/{action}.
/// </summary>
[Authorize]
[ApiController]
[Route("api/ConnectWise/[controller]/[action]")]
public class ConnectWiseController : ControllerBaseExt, IConnectWiseController
{
    /// <summary>
    /// Answers the two permission questions, which this controller does not cache.
    /// </summary>
    private readonly ConnectWiseService _connectWiseService;
    /// <summary>
    /// Shared cache that holds proxy results under string keys, used through
    /// GetOrCreateSlidingAsync and RemoveAsync.
    /// </summary>
    private readonly CacheService _cacheService;

    /// <summary>
    /// The base class gets the proxy provider and authorized-user provider, which back the Proxies
    /// and AuthorizedUser members used below.
    /// </summary>
    public ConnectWiseController(
        IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser,
        ConnectWiseService connectWiseService,
        CacheService cacheService)
        : base(proxyProvider, authorizedUser)
    {
        _connectWiseService = connectWiseService;
        _cacheService = cacheService;
    }

    [HttpPost]
    public async Task<bool> IsConnectWiseIntegrationEnabled()
    {
        // No userId is passed, so GetUserContextForCache falls back to the signed-in user's id,
        // and each caller gets an entry held for a five-minute span.
        var cacheKey = $"connectwise_cw_integration_{await GetUserContextForCache()}";
        return await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () => await Proxies.ConnectWise.IsConnectWiseIntegrationEnabledAsync());
    }

    [HttpPost]
    public async Task<bool> UserHaveAccessToEditConnectWiseCompanyId()
    {
        // Passed straight to ConnectWiseService without caching, so each call runs the check
        // again.
        var result = await _connectWiseService.UserHaveAccessToEditConnectWiseCompanyId();

        return result;
    }    
    
    [HttpPost]
    public async Task<bool> UserHaveAccessToEditEmsSettingHideDataFromAdminReport()
    {
        var result = await _connectWiseService.UserHaveAccessToEditEmsSettingHideDataFromAdminReport();

        return result;
    }

    [HttpPost]
    public async Task<bool> IsCwMember(string email)
    {
        // Not cached; the email goes to the proxy unchanged.
        var result = await Proxies.ConnectWise.IsCwMemberAsync(email);

        return result;
    }

    [HttpPost]
    public async Task<string?> GetUserConnectWiseCompanyId(int userId)
    {
        // The key includes the requested userId, so lookups for different users keep separate
        // entries.
        var cacheKey = $"connectwise_company_id_{await GetUserContextForCache(userId)}";

        var companyId = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var userInfo = await Proxies.Users.GetUserByIdAsync(userId);
            // When GetUserByIdAsync returns no user, the null-conditional makes the factory yield
            // null instead of throwing.
            return userInfo?.ConnectWiseCompanyId;
        });

        return companyId;
    }

    [HttpPost]
    public async Task<IDictionary<TicketScoresUi, double>> GetTicketsCount(int userId, bool hardReload = false)
    {
        // The proxy call takes no user id, so userId only separates cache entries here.
        var cacheKey = $"connectwise_tickets_count_{await GetUserContextForCache(userId)}";

        // Removing the key first makes the following GetOrCreateSlidingAsync miss and call the
        // proxy, giving fresh counts.
        if (hardReload)
        {
            await _cacheService.RemoveAsync(cacheKey);
        }

        var ticketsCount = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var result = await Proxies.ConnectWise.GetTicketsCountAsync();
            // Keys are converted with ToTicketScoresUi. If two source keys map to the same UI
            // value, ToDictionary throws ArgumentException.
            return result.ToDictionary(x => x.Key.ToTicketScoresUi(), y => y.Value);
        });

        return ticketsCount;
    }

    [HttpPost]
    public async Task<IDictionary<TicketScoresUi, double>> GetTicketsCountByUserId(int userId)
    {
        // The prefix differs from GetTicketsCount, so the two actions never share an entry even
        // for the same userId.
        var cacheKey = $"connectwise_tickets_count_by_user_{await GetUserContextForCache(userId)}";

        var ticketsCount = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var result = await Proxies.ConnectWise.GetTicketsCountByUserIdAsync(userId);
            return result.ToDictionary(x => x.Key.ToTicketScoresUi(), y => y.Value);
        });
        return ticketsCount;
    }

    [HttpPost]
    public async Task<IDictionary<string, int>> GetTicketsCountByClients(int userId, bool hardReload = false)
    {
        var cacheKey = $"connectwise_tickets_count_by_clients_{await GetUserContextForCache(userId)}";

        if (hardReload)
        {
            await _cacheService.RemoveAsync(cacheKey);
        }

        var ticketsCount = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            // The proxy result is returned without mapping, since it is already keyed by string.
            var result = await Proxies.ConnectWise.GetTicketsCountByClientsAsync();
            return result;
        });

        return ticketsCount;
    }

    [HttpPost]
    public async Task<IEnumerable<TicketTypeUi>> GetOpenTicketTypes(int userId)
    {
        var cacheKey = $"connectwise_open_ticket_types_{await GetUserContextForCache(userId)}";

        var ticketTypes = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var result = await Proxies.ConnectWise.GetOpenTicketTypesAsync();
            // Each item is projected with WebMapper.ToTicketTypeUi into a list, and that list is
            // what gets cached.
            return result.ToList(WebMapper.ToTicketTypeUi);
        });

        return ticketTypes;
    }

    [HttpPost]
    public async Task<IDictionary<string, string>> GetSlaValues(int userId)
    {
        var cacheKey = $"connectwise_sla_values_{await GetUserContextForCache(userId)}";

        var slaValues = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var result = await Proxies.ConnectWise.GetSlaValuesAsync();
            // Keys are turned into strings with ToString, so the result is a string-to-string
            // dictionary whatever the proxy's key type.
            return result.ToDictionary(x => x.Key.ToString(), x => x.Value);
        });

        return slaValues;
    }

    [HttpPost]
    public async Task<IDictionary<string, string>> GetSlaValuesByUserId(int userId)
    {
        // Separate prefix from GetSlaValues; here the userId also reaches the proxy, so the cached
        // values are per user.
        var cacheKey = $"connectwise_sla_values_by_user_{await GetUserContextForCache(userId)}";

        var slaValues = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var result = await Proxies.ConnectWise.GetSlaValuesByUserIdAsync(userId);
            return result.ToDictionary(x => x.Key.ToString(), x => x.Value);
        });

        return slaValues;
    }

    [HttpPost]
    public async Task<TablePagedDataUi<SlaModelUi>> GetSlaTicketDetails(SlaTicketDetailsRequestModel model)
    {
        // A null TicketIds means no id filter and goes on to the proxy. An empty list means
        // nothing can match, so an empty page is returned without a proxy call.
        if (model.TicketIds != null && !model.TicketIds.Any())
        {
            return new TablePagedDataUi<SlaModelUi>
            {
                Data = [],
                Total = 0
            };
        }

        // Paging, owner, type, id filter and date range are passed positionally, in the order the
        // proxy method expects. This action is not cached.
        var ticketsData = await Proxies.ConnectWise.GetSlaTicketDetailsAsync(
            model.Page,
            model.PageSize,
            model.Owner,
            model.Type,
            model.TicketIds,
            model.DateFrom,
            model.DateTo);

        // A null response becomes an empty page with zero total.
        if (ticketsData == null)
        {
            return new TablePagedDataUi<SlaModelUi>
            {
                Data = [],
                Total = 0
            };
        }

        // Total comes from TotalCount, the full match count, while Data holds only the current
        // page; missing Items gives an empty array.
        return new TablePagedDataUi<SlaModelUi>
        {
            Data = ticketsData.Items != null
                ? WebMapper.ToArray(ticketsData.Items, x => x.ToSlaModelUi())
                : [],
            Total = ticketsData.TotalCount
        };
    }

 

    /// <summary>
    /// Cached per caller, user, date range and owner, so each filter combination has its own
    /// five-minute entry.
    /// </summary>
    [HttpPost]
    public async Task<IEnumerable<ConnectWiseSystemMemberUi>> GetSystemMembersWithTicketDetails(
        int userId, 
        DateTime? dateFrom = null, 
        DateTime? dateTo = null,
        string? owner = null)
    {
        // Create unique cache key based on parameters
        var cacheKey = $"connectwise_system_members_{await GetUserContextForCache(userId)}_{dateFrom?.ToString("yyyy-MM-dd")}_{dateTo?.ToString("yyyy-MM-dd")}_{owner ?? "all"}";

        // The dates are formatted as yyyy-MM-dd, so calls that differ only in time of day share an
        // entry. A null date leaves an empty segment, and a null owner becomes "all".
        var members = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            var result = await Proxies.ConnectWise.GetSystemMembersWithTicketDetailsAsync(dateFrom, dateTo, owner);
            return result.ToList(WebMapper.ToConnectWiseSystemMemberUi);
        });

        return members;
    }

    /// <summary>
    /// Called through to the proxy on every request with no caching. Null dates are passed on as
    /// null.
    /// </summary>
    public async Task<IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>> GetSystemMembersWithCheckInDetails(
        DateTime? dateFrom,
        DateTime? dateTo)
    {
        var result = await Proxies.ConnectWise.GetSystemMembersWithCheckInDetailsAsync(dateFrom, dateTo);
        return result.ToList(WebMapper.ToConnectWiseSystemMemberCheckInDetailsUi);
    }


    [HttpPost]
    public async Task<IEnumerable<SchedulingGroupMemberLiteUi>> GetAllSystemMembersLight(int? userId)
    {
        // userId may be null, in which case GetUserContextForCache uses the signed-in user's id;
        // the member list is held for one hour.
        var cacheKey = $"connectwise_system_members_light_{await GetUserContextForCache(userId)}";

        var members = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromHours(1), async () =>
        {
            var result = await Proxies.ConnectWise.GetAllSystemMembersLightAsync();
            return result.ToList(WebMapper.ToSchedulingGroupMemberLiteUi);
        });

        return members;
    }

    [HttpPost]
    public async Task<IEnumerable<ConnectWiseBoardStatusUi>> GetBoardStatuses(int boardId)
    {
        // A zero or negative board id returns an empty array before touching the cache or the
        // proxy.
        if (boardId <= 0)
            return Array.Empty<ConnectWiseBoardStatusUi>();

        // The board id comes before the user context in the key, so each board's statuses are
        // cached separately per caller.
        var cacheKey = $"connectwise_board_statuses_{boardId}_{await GetUserContextForCache()}";
        return await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromHours(1), async () =>
        {
            var result = await Proxies.ConnectWise.GetBoardStatusesDetailedAsync(boardId);
            // Copies six fields into the UI type; a null proxy result becomes an empty array, so
            // the cached value is never null.
            return result?.Select(s => new ConnectWiseBoardStatusUi
            {
                Id = s.Id,
                Name = s.Name,
                ClosedStatus = s.ClosedStatus,
                Inactive = s.Inactive,
                CustomerPortalFlag = s.CustomerPortalFlag,
                SortOrder = s.SortOrder
            }).ToArray() ?? Array.Empty<ConnectWiseBoardStatusUi>();
        });
    }
    [HttpPost]
    public async Task<IEnumerable<ConnectWisePriorityUi>> GetPriorities()
    {
        var cacheKey = $"connectwise_priorities_{await GetUserContextForCache()}";

        return await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromHours(1), async () =>
        {
            var priorities = await Proxies.ConnectWise.GetServicePrioritiesAsync();
            // Same null handling as board statuses: a missing list becomes an empty array, and
            // only Id, Name and SortOrder are carried over.
            return priorities?.Select(p => new ConnectWisePriorityUi
            {
                Id = p.Id,
                Name = p.Name,
                SortOrder = p.SortOrder
            }).ToArray() ?? Array.Empty<ConnectWisePriorityUi>();
        });
    }

    [HttpPost]
    public async Task<IEnumerable<ConnectWiseBoardsUi>> GetBoards()
    {
        var cacheKey = $"connectwise_boards_{await GetUserContextForCache()}";

        var result = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromHours(1), async () =>
        {
            var boards = await Proxies.ConnectWise.GetBoardsAsync();
            // Boards are mapped with WebMapper.ToConnectWiseBoardsUi and cached for one hour per
            // caller.
            return boards.ToList(WebMapper.ToConnectWiseBoardsUi);
        });

        return result;
    }

    [HttpPost]
    public async Task<IEnumerable<ConnectWiseCompanyUi>> GetCompanies()
    {
        var cacheKey = $"connectwise_companies_{await GetUserContextForCache()}";

        var result = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromHours(1), async () =>
        {
            var companies = await Proxies.ConnectWise.GetCompaniesAsync();
            // Companies are mapped with WebMapper.ToConnectWiseCompanyUi and cached for one hour
            // per caller.
            return companies.ToList(WebMapper.ToConnectWiseCompanyUi);
        });

        return result;
    }

    [HttpPost]
    public async Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId)
    {
        // Not cached; the per-weekday counts come back from the proxy as they are.
        var result = await Proxies.ConnectWise.GetResolvedTicketsWeekCountAsync(userId);

        return result;
    }


    [HttpPost]
    public async Task<bool> IsSmileBackIntegrationEnabled()
    {
        var cacheKey = $"connectwise_sb_integration_{await GetUserContextForCache()}";
        // Same pattern as the ConnectWise flag, under its own prefix, with a five-minute span per
        // caller.
        return await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () => 
            await Proxies.ConnectWise.IsSmileBackIntegrationEnabledAsync());
    }

    [HttpPost]
    public async Task<SmileBackDataUi> GetSmileBackData(int userId, DateTime dateFrom, DateTime dateTo, string? company = null)
    {
        // Admins get data across users, optionally narrowed by company. Other callers get data for
        // userId only, and company is ignored.
        var isAdmin = await IsAdminAccountAsync();

        ConnectWiseSmileBackData? rawData;
        if (isAdmin)
        {
            rawData = await Proxies.ConnectWise.GetSmileBackDataAsync(dateFrom, dateTo, company);
        }
        else
        {
            rawData = await Proxies.ConnectWise.GetSmileBackDataByUserIdAsync(userId, dateFrom, dateTo);
        }

        // The extension is called on a possibly null rawData; if it yields null, an empty
        // SmileBackDataUi is used so the date assignments below have an object.
        var smileBackData = rawData.ToSmileBackDataUi() ?? new SmileBackDataUi();
        // Assign date range
        smileBackData.ScoreStartDate = dateFrom.Date;
        // .Date drops the time of day, so both bounds are reported at midnight. This action is not
        // cached.
        smileBackData.ScoreEndDate = dateTo.Date;

        return smileBackData;
    }

    [HttpPost]
    public async Task<byte[]> ExportSLADetailsToExcel(ExportSlaDetailsModel model)
    {
        // Returns the workbook bytes from the proxy unchanged; nothing is cached.
        var result = await Proxies.ConnectWise.ExportSLADetailsToExcelAsync(
            model.DateFrom,
            model.DateTo,
            model.Owner,
            model.Type);
        return result;
    }

    [HttpPost]
    public async Task<SentimentWidgetDataUi> GetSentimentWidgetData(int userId, DateTime dateFrom, DateTime dateTo, string? company = null)
    {
        // The admin flag is read before the cache lookup and captured by the factory. The key
        // holds the caller's identity name but not the flag, so a cached entry reflects the branch
        // taken when it was created.
        var isAdmin = await IsAdminAccountAsync();

        // The format specifiers keep only the date part of each bound, and a null company becomes
        // "all".
        var cacheKey = $"connectwise_sentiment_widget_{await GetUserContextForCache(userId)}_{dateFrom:yyyy-MM-dd}_{dateTo:yyyy-MM-dd}_{company ?? "all"}";

        return await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            SentimentWidgetData? rawData;
            if (isAdmin)
            {
                rawData = await Proxies.ConnectWise.GetSentimentWidgetDataAsync(dateFrom, dateTo, company);
            }
            else
            {
                rawData = await Proxies.ConnectWise.GetSentimentWidgetDataByUserIdAsync(userId, dateFrom, dateTo);
            }

            // A null mapping result is replaced with an empty SentimentWidgetDataUi, so callers
            // always receive an object.
            return rawData.ToSentimentWidgetDataUi() ?? new SentimentWidgetDataUi();
        });
    }

    [HttpPost]
    public async Task<byte[]> ExportNegativeSentimentTicketsToExcel(int userId, DateTime dateFrom, DateTime dateTo, string? company = null)
    {
        // Only dates and company reach the export; userId is not passed on, and the result is not
        // cached.
        var result = await Proxies.ConnectWise.ExportNegativeSentimentTicketsToExcelAsync(dateFrom, dateTo, company);
        return result;
    }

    [HttpPost]
    public async Task<ServiceWatchDataUi> GetServiceWatchData(int userId, DateTime dateFrom, DateTime dateTo, int followUpThreshold = 3, int oldTicketAgeDays = 14, bool hardReload = false)
    {
        // Both thresholds are part of the key, so requests with, say, follow-up threshold 3 and 5
        // are cached separately.
        var cacheKey = $"connectwise_service_watch_{await GetUserContextForCache(userId)}_{dateFrom:yyyy-MM-dd}_{dateTo:yyyy-MM-dd}_{followUpThreshold}_{oldTicketAgeDays}";

        // hardReload drops only the entry for this exact key; entries for other date ranges or
        // thresholds stay.
        if (hardReload)
        {
            await _cacheService.RemoveAsync(cacheKey);
        }

        return await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            // Whatever ToServiceWatchDataUi returns is cached as it is, with no fallback object
            // here.
            var rawData = await Proxies.ConnectWise.GetServiceWatchDataAsync(dateFrom, dateTo, followUpThreshold, oldTicketAgeDays);
            return rawData.ToServiceWatchDataUi();
        });
    }

    [HttpPost]
    public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchMissedDetails(ServiceWatchDetailRequestModel model)
    {
        // The three detail actions differ only in which proxy method they call; all pass the same
        // model fields and share MapServiceWatchDetails.
        var ticketsData = await Proxies.ConnectWise.GetServiceWatchMissedDetailsAsync(
            model.DateFrom,
            model.DateTo,
            model.Page,
            model.PageSize,
            model.Owner,
            model.FollowUpThreshold,
            model.OldTicketAgeDays);

        // Not cached, so each page request goes to the proxy.
        return await MapServiceWatchDetails(ticketsData);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchFollowUpsDetails(ServiceWatchDetailRequestModel model)
    {
        var ticketsData = await Proxies.ConnectWise.GetServiceWatchFollowUpsDetailsAsync(
            model.DateFrom,
            model.DateTo,
            model.Page,
            model.PageSize,
            model.Owner,
            model.FollowUpThreshold,
            model.OldTicketAgeDays);

        return await MapServiceWatchDetails(ticketsData);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<ServiceWatchTicketUi>> GetServiceWatchOldTicketsDetails(ServiceWatchDetailRequestModel model)
    {
        var ticketsData = await Proxies.ConnectWise.GetServiceWatchOldTicketsDetailsAsync(
            model.DateFrom,
            model.DateTo,
            model.Page,
            model.PageSize,
            model.Owner,
            model.FollowUpThreshold,
            model.OldTicketAgeDays);

        return await MapServiceWatchDetails(ticketsData);
    }

    /// <summary>
    /// The work is synchronous and wrapped in Task.FromResult so the three callers can await it the
    /// same way.
    /// </summary>
    private Task<TablePagedDataUi<ServiceWatchTicketUi>> MapServiceWatchDetails(ServiceWatchTicketPaged? ticketsData)
    {
        if (ticketsData == null)
        {
            return Task.FromResult(new TablePagedDataUi<ServiceWatchTicketUi>
            {
                Data = [],
                Total = 0
            });
        }

        // As in GetSlaTicketDetails, Total is the proxy's full count and null Items gives an empty
        // array.
        return Task.FromResult(new TablePagedDataUi<ServiceWatchTicketUi>
        {
            Data = ticketsData.Items != null
                ? WebMapper.ToArray(ticketsData.Items, x => x.ToServiceWatchTicketUi())
                : [],
            Total = ticketsData.TotalCount
        });
    }

    /// <summary>
    /// Builds the user segment of every cache key from the caller's identity and a target user id.
    /// </summary>
    private async Task<string> GetUserContextForCache(int? userId = null)
    {
        // Falls back to "anonymous" when there is no identity or no name.
        var authorizedUserId = User.Identity?.Name ?? "anonymous";
        if (userId == null)
        {
            // Only when no id is given is the signed-in user loaded to supply one. An explicit id
            // from the request is used as it stands.
            var user = await AuthorizedUser.GetUser();
            userId = user.UserId;
        }

        // For identity name N and userId 42 the segment is "N_42", so the same target user seen by
        // different callers gives different keys.
        return $"{authorizedUserId}_{userId}";
    }
}
