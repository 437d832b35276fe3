using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// ConnectWise Manage figures and customer tickets, read from and written to the ConnectWise API of the administrator's
/// policy. Members are matched to panel users by e-mail; "closed" is the ticket's closed flag or one of the policy's
/// closed statuses.
/// </summary>
public partial class ConnectWiseController : IConnectWiseController
{
    private const string Tickets = "service/tickets";
    private const string Members = "system/members";
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private ConnectWiseApi _api;

    public ConnectWiseController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    private ConnectWiseApi Api => _api ??= ConnectWiseApi.Open(_db);

    private string OpenCondition()
    {
        var closed = Api.PolicyList(UserSettings.CONNECT_WISE_POLICY_CLOSED_TICKET_STATUSES);
        return ConnectWiseApi.And(new[] { "closedFlag=false" }.Concat(closed.Select(s => "status/name!=" + ConnectWiseApi.Quote(s))).ToArray());
    }

    private bool IsClosed(CwTicket t)
        => t.ClosedFlag == true || Api.PolicyList(UserSettings.CONNECT_WISE_POLICY_CLOSED_TICKET_STATUSES).Contains(t.Status?.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase);

    private static string BoardCondition(string board) => string.IsNullOrWhiteSpace(board) ? null : "board/name=" + ConnectWiseApi.Quote(board);

    private static string RangeCondition(DateTime? from, DateTime? to)
        => ConnectWiseApi.And(from.HasValue ? "dateEntered>=" + ConnectWiseApi.Date(from.Value) : null, to.HasValue ? "dateEntered<=" + ConnectWiseApi.Date(to.Value) : null);

    /// <summary>The ConnectWise member whose office e-mail is the panel user's e-mail; null when there is none.</summary>
    private async Task<CwMember> MemberOfUser(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var email = await _db.Users.Where(u => u.UserID == userId).Select(u => u.Email).FirstOrDefaultAsync();
        return string.IsNullOrWhiteSpace(email) ? null : await MemberByEmail(email);
    }

    private async Task<CwMember> MemberByEmail(string email)
        => (await Api.List<CwMember>(Members, "officeEmail=" + ConnectWiseApi.Quote(email.Trim()), pageSize: 1)).FirstOrDefault();

    public async Task<bool> IsCwMember(string email)
        => !string.IsNullOrWhiteSpace(email) && await MemberByEmail(email) != null;

    public Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCount() => TicketScores(null);

    public async Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCountByUserId(int userId)
    {
        var member = await MemberOfUser(userId);
        return member == null ? new Dictionary<ConnectWiseApiTicketScores, double>() : await TicketScores(member.Identifier);
    }

    /// <summary>
    /// The load figures of the policy's current ticket board (all boards when none is set), of one member's resources or
    /// of everyone: open tickets, today's created and resolved, scheduled, and the high and emergency ones.
    /// </summary>
    private async Task<IDictionary<ConnectWiseApiTicketScores, double>> TicketScores(string member)
    {
        var board = BoardCondition(Api.Policy[UserSettings.CONNECT_WISE_POLICY_CURRENT_TICKET_COUNT_BOARD]);
        var mine = member == null ? null : "resources like " + ConnectWiseApi.Quote("*" + member + "*");
        var open = await Api.All<CwTicket>(Tickets, ConnectWiseApi.And(OpenCondition(), board, mine));
        var today = DateTime.UtcNow.Date;
        var created = await Api.Count(Tickets, ConnectWiseApi.And(board, mine, "dateEntered>=" + ConnectWiseApi.Date(today)));
        var resolvedToday = await Api.All<CwTicket>(Tickets, ConnectWiseApi.And(board, mine, "closedFlag=true", "closedDate>=" + ConnectWiseApi.Date(today)));
        bool Priority(CwTicket t, string word) => (t.Priority?.Name ?? string.Empty).Contains(word, StringComparison.OrdinalIgnoreCase);
        bool Over48h(CwTicket t) => t.DateEntered is { } d && DateTimeOffset.UtcNow - d > TimeSpan.FromHours(48);
        var members = open.SelectMany(t => t.ResourceList).Distinct(StringComparer.OrdinalIgnoreCase).Count();
        var hours = Math.Max(1, (DateTime.UtcNow - today).TotalHours);
        return new Dictionary<ConnectWiseApiTicketScores, double>
        {
            [ConnectWiseApiTicketScores.Tickets] = open.Count,
            [ConnectWiseApiTicketScores.Created] = created,
            [ConnectWiseApiTicketScores.Resolved] = resolvedToday.Count,
            [ConnectWiseApiTicketScores.ResolvedUnassigned] = resolvedToday.Count(t => t.ResourceList.Length == 0),
            [ConnectWiseApiTicketScores.Net] = created - resolvedToday.Count,
            [ConnectWiseApiTicketScores.AvgTPH] = Math.Round(resolvedToday.Count / hours, 2),
            [ConnectWiseApiTicketScores.MaxLoad] = open.SelectMany(t => t.ResourceList).GroupBy(r => r, StringComparer.OrdinalIgnoreCase).Select(g => g.Count()).DefaultIfEmpty(0).Max(),
            [ConnectWiseApiTicketScores.Scheduled] = open.Count(t => t.ResourceList.Length > 0),
            [ConnectWiseApiTicketScores.NotAssigned] = open.Count(t => t.ResourceList.Length == 0),
            [ConnectWiseApiTicketScores.Emergency] = open.Count(t => Priority(t, "emergency")),
            [ConnectWiseApiTicketScores.HighPriority] = open.Count(t => Priority(t, "high")),
            [ConnectWiseApiTicketScores.EmergencyOver48h] = open.Count(t => Priority(t, "emergency") && Over48h(t)),
            [ConnectWiseApiTicketScores.HighPriorityOver48h] = open.Count(t => Priority(t, "high") && Over48h(t)),
        };
    }

    public async Task<IDictionary<string, int>> GetTicketsCountByClients()
    {
        var open = await Api.All<CwTicket>(Tickets, OpenCondition());
        return open.GroupBy(t => t.Company?.Name ?? string.Empty).OrderByDescending(g => g.Count())
            .ToDictionary(g => g.Key, g => g.Count());
    }

    public async Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId)
    {
        var member = await MemberOfUser(userId);
        var result = Enum.GetValues<DayOfWeek>().ToDictionary(d => d, _ => 0);
        if (member == null)
            return result;
        var since = DateTime.UtcNow.Date.AddDays(-6);
        var resolved = await Api.All<CwTicket>(Tickets, ConnectWiseApi.And("closedFlag=true", "closedDate>=" + ConnectWiseApi.Date(since),
            "resources like " + ConnectWiseApi.Quote("*" + member.Identifier + "*")));
        foreach (var t in resolved)
            result[(t.DateResolved ?? t.LastUpdated ?? DateTimeOffset.UtcNow).DayOfWeek]++;
        return result;
    }

    public async Task<IEnumerable<ConnectWiseTicketType>> GetOpenTicketTypes()
    {
        var open = await Api.All<CwTicket>(Tickets, OpenCondition());
        return open.GroupBy(t => (Type: t.Type?.Name, SubType: t.SubType?.Name, Item: t.Item?.Name))
            .Select(g => new ConnectWiseTicketType { Type = g.Key.Type, SubType = g.Key.SubType, Item = g.Key.Item, Count = g.Count() })
            .OrderByDescending(t => t.Count).ToList();
    }

    public async Task<ConnectWiseApiTicketTinyPaged> GetSlaTicketDetails(int page, int pageSize, string owner, string type, IList<int> ticketIds = null, DateTime? dateFrom = null, DateTime? dateTo = null)
    {
        var all = await SlaTickets(owner, type, ticketIds, dateFrom, dateTo);
        page = Math.Max(page, 1);
        pageSize = pageSize <= 0 ? 20 : pageSize;
        return new ConnectWiseApiTicketTinyPaged { TotalCount = all.Count, Items = all.Skip((page - 1) * pageSize).Take(pageSize).Select(ToTiny).ToArray() };
    }

    private async Task<List<CwTicket>> SlaTickets(string owner, string type, IList<int> ticketIds, DateTime? dateFrom, DateTime? dateTo)
    {
        var ids = ticketIds is { Count: > 0 } ? "id in (" + string.Join(",", ticketIds) + ")" : null;
        var ownerCondition = string.IsNullOrWhiteSpace(owner) ? null : "resources like " + ConnectWiseApi.Quote("*" + owner + "*");
        var typeCondition = string.IsNullOrWhiteSpace(type) ? null : "type/name=" + ConnectWiseApi.Quote(type);
        return await Api.All<CwTicket>(Tickets, ConnectWiseApi.And(ids, ownerCondition, typeCondition, RangeCondition(dateFrom, dateTo)), "id desc");
    }

    /// <summary>A stage's SLA score: 100 when it was met within its hours, less the share by which it ran over.</summary>
    private static double? StageScore(double? minutes, double? hours)
        => minutes == null || hours is null or <= 0 ? null : Math.Max(0, Math.Round(100 * Math.Min(1, hours.Value * 60 / Math.Max(minutes.Value, 1)), 1));

    private static ConnectWiseApiTicketTiny ToTiny(CwTicket t)
    {
        var scores = new[] { StageScore(t.RespondMinutes, t.RespondHours), StageScore(t.ResPlanMinutes, t.ResplanHours), StageScore(t.ResolveMinutes, t.ResolutionHours) };
        var lag = t.DateEntered is { } d ? DateTimeOffset.UtcNow - d : TimeSpan.Zero;
        return new ConnectWiseApiTicketTiny
        {
            Id = t.Id.ToString(CultureInfo.InvariantCulture),
            PriorityName = t.Priority?.Name,
            Summary = t.Summary,
            Contact = t.Contact?.Name,
            Owner = t.Owner?.Identifier,
            Company = t.Company?.Name,
            Board = t.Board?.Name,
            Techs = t.ResourceList,
            SlaScoreRespond = scores[0],
            SlaScorePlan = scores[1],
            SlaScoreResolved = scores[2],
            SLAScore = scores.Any(s => s.HasValue) ? Math.Round(scores.Where(s => s.HasValue).Average(s => s!.Value), 1) : null,
            Lag = $"{(int)lag.TotalDays}d {lag.Hours}h",
            RespondMinutes = (int?)t.RespondMinutes,
            ResPlanMinutes = (int?)t.ResPlanMinutes,
            ResolveMinutes = (int?)t.ResolveMinutes,
            RespondedHours = (int?)t.RespondHours,
            ResplanHours = (int?)t.ResplanHours,
            ResolutionHours = (int?)t.ResolutionHours,
        };
    }

    public Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValues() => SlaValues(null);

    public async Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValuesByUserId(int userId)
    {
        var member = await MemberOfUser(userId);
        return member == null ? new Dictionary<ConnectWiseApiSlaScores, string>() : await SlaValues(member.Identifier);
    }

    /// <summary>The SLA figures of the last 30 days' tickets against the policy's target compliance rate.</summary>
    private async Task<IDictionary<ConnectWiseApiSlaScores, string>> SlaValues(string member)
    {
        var tiny = (await SlaTickets(member, null, null, DateTime.UtcNow.AddDays(-30), null)).Select(ToTiny).ToList();
        string Avg(Func<ConnectWiseApiTicketTiny, double?> pick)
            => tiny.Select(pick).Where(v => v.HasValue).Select(v => v!.Value).DefaultIfEmpty(0).Average().ToString("0.#", CultureInfo.InvariantCulture);
        int.TryParse(Api.Policy[UserSettings.CONNECT_WISE_POLICY_TARGET_SLA_COMPLIANCE_RATE], out var target);
        var scored = tiny.Where(t => t.SLAScore.HasValue).ToList();
        var compliant = scored.Count == 0 ? 0 : 100.0 * scored.Count(t => t.SLAScore >= 100) / scored.Count;
        var assigned = tiny.Count(t => t.Techs.Length > 0);
        return new Dictionary<ConnectWiseApiSlaScores, string>
        {
            [ConnectWiseApiSlaScores.Compliance] = compliant.ToString("0.#", CultureInfo.InvariantCulture),
            [ConnectWiseApiSlaScores.Lag] = (compliant - target).ToString("0.#", CultureInfo.InvariantCulture),
            [ConnectWiseApiSlaScores.Responded] = Avg(t => t.SlaScoreRespond),
            [ConnectWiseApiSlaScores.RespPlan] = Avg(t => t.SlaScorePlan),
            [ConnectWiseApiSlaScores.Resolved] = Avg(t => t.SlaScoreResolved),
            [ConnectWiseApiSlaScores.UtilizationRate] = (tiny.Count == 0 ? 0 : 100.0 * assigned / tiny.Count).ToString("0.#", CultureInfo.InvariantCulture),
        };
    }
}
