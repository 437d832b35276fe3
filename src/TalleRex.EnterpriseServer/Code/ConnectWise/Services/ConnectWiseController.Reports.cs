using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>Service watch, members, boards, schedules, SmileBack and exports.</summary>
public partial class ConnectWiseController
{
    private async Task<(List<CwTicket> Missed, List<CwTicket> FollowUps, List<CwTicket> Old, List<CwTicket> All)> Watch(DateTime from, DateTime to, string owner, int oldTicketAgeDays)
    {
        var mine = string.IsNullOrWhiteSpace(owner) ? null : "resources like " + ConnectWiseApi.Quote("*" + owner + "*");
        var all = await Api.All<CwTicket>(Tickets, ConnectWiseApi.And(RangeCondition(from, to), mine));
        var missed = Api.PolicyList(UserSettings.CONNECT_WISE_POLICY_MISSED_APPOINTMENT_STATUSES);
        var follow = Api.PolicyList(UserSettings.CONNECT_WISE_POLICY_FOLLOW_UP_STATUSES);
        bool In(CwTicket t, string[] names) => names.Contains(t.Status?.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase);
        var old = (await Api.All<CwTicket>(Tickets, ConnectWiseApi.And(OpenCondition(), mine, "dateEntered<" + ConnectWiseApi.Date(DateTime.UtcNow.AddDays(-oldTicketAgeDays))))).ToList();
        return (all.Where(t => In(t, missed)).ToList(), all.Where(t => In(t, follow)).ToList(), old, all);
    }

    public async Task<ServiceWatchData> GetServiceWatchData(DateTime from, DateTime to, int followUpThreshold = 3, int oldTicketAgeDays = 14)
    {
        var w = await Watch(from, to, null, oldTicketAgeDays);
        var crossedSince = new DateTimeOffset(from, TimeSpan.Zero).AddDays(-oldTicketAgeDays);
        bool Crossed(CwTicket t) => t.DateEntered >= crossedSince;
        var techs = w.All.Concat(w.Old).SelectMany(t => t.ResourceList).Distinct(StringComparer.OrdinalIgnoreCase).Select(r =>
        {
            bool Has(CwTicket t) => t.ResourceList.Contains(r, StringComparer.OrdinalIgnoreCase);
            var touched = w.All.Where(Has).ToList();
            return new ServiceWatchTechnicianMetrics
            {
                MemberIdentifier = r,
                MemberName = r,
                Missed = w.Missed.Count(Has),
                FollowUps = w.FollowUps.Count(Has),
                OldCurrent = w.Old.Count(Has),
                OldCrossed = w.Old.Where(Crossed).Count(Has),
                TouchPoints = touched.Count,
                DistinctTickets = touched.Select(t => t.Id).Distinct().Count(),
                AvgTouchpoints = touched.Count == 0 ? 0 : Math.Round((double)touched.Count / touched.Select(t => t.Id).Distinct().Count(), 2),
                Escalations = touched.Count(t => (t.Priority?.Name ?? string.Empty).Contains("emergency", StringComparison.OrdinalIgnoreCase)),
            };
        }).OrderBy(m => m.MemberIdentifier).ToList();
        return new ServiceWatchData
        {
            Technicians = techs,
            Summary = new ServiceWatchSummary
            {
                MissedTotal = w.Missed.Count,
                FollowUpsTotal = w.FollowUps.Count,
                EscalationsTotal = techs.Sum(t => t.Escalations),
                OldTicketsCurrent = w.Old.Count,
                OldTicketsCrossed = w.Old.Count(Crossed),
                OldTicketsBacklog = w.Old.Count(t => !Crossed(t)),
                FollowUpExceededTechs = techs.Where(t => t.FollowUps > followUpThreshold)
                    .Select(t => new MemberCountMetric { MemberIdentifier = t.MemberIdentifier, MemberName = t.MemberName, Count = t.FollowUps }).ToList(),
            }
        };
    }

    private static ServiceWatchTicketPaged WatchPage(IEnumerable<CwTicket> tickets, int page, int pageSize, Func<CwTicket, bool> exceeded)
    {
        var list = tickets.OrderByDescending(t => t.DateEntered).ToList();
        page = Math.Max(page, 1);
        pageSize = pageSize <= 0 ? 20 : pageSize;
        return new ServiceWatchTicketPaged
        {
            TotalCount = list.Count,
            Items = list.Skip((page - 1) * pageSize).Take(pageSize).Select(t => new ServiceWatchTicket
            {
                TicketId = t.Id.ToString(CultureInfo.InvariantCulture),
                Summary = t.Summary,
                Priority = t.Priority?.Name,
                Status = t.Status?.Name,
                Contact = t.Contact?.Name,
                Company = t.Company?.Name,
                Board = t.Board?.Name,
                DateEntered = t.DateEntered?.ToString("u", CultureInfo.InvariantCulture),
                AgeDays = t.DateEntered is { } d ? (int)(DateTimeOffset.UtcNow - d).TotalDays : 0,
                IsExceeded = exceeded(t),
            }).ToArray()
        };
    }

    public async Task<ServiceWatchTicketPaged> GetServiceWatchMissedDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14)
        => WatchPage((await Watch(from, to, owner, oldTicketAgeDays)).Missed, page, pageSize, _ => true);

    public async Task<ServiceWatchTicketPaged> GetServiceWatchFollowUpsDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14)
    {
        var follow = (await Watch(from, to, owner, oldTicketAgeDays)).FollowUps;
        var perTech = follow.SelectMany(t => t.ResourceList).GroupBy(r => r, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > followUpThreshold).Select(g => g.Key).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return WatchPage(follow, page, pageSize, t => t.ResourceList.Any(perTech.Contains));
    }

    public async Task<ServiceWatchTicketPaged> GetServiceWatchOldTicketsDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14)
        => WatchPage((await Watch(from, to, owner, oldTicketAgeDays)).Old, page, pageSize, t => t.DateEntered is { } d && (DateTimeOffset.UtcNow - d).TotalDays > 2 * oldTicketAgeDays);

    private async Task<List<CwMember>> ActiveMembers() => await Api.All<CwMember>(Members, "inactiveFlag=false", "identifier");

    /// <summary>The member's panel user: the user whose e-mail is the member's office e-mail.</summary>
    private async Task<Dictionary<string, int>> UsersByEmail(IEnumerable<string> emails)
    {
        var wanted = emails.Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => e.ToLowerInvariant()).Distinct().ToList();
        var rows = await _db.Users.Where(u => u.Email != null && wanted.Contains(u.Email.ToLower())).Select(u => new { u.UserID, u.Email }).ToListAsync();
        return rows.GroupBy(r => r.Email.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.Min(r => r.UserID));
    }

    private static ConnectWiseSystemMember ToMember(CwMember m, Dictionary<string, int> users) => new()
    {
        Id = m.Id,
        Identifier = m.Identifier,
        Email = m.OfficeEmail,
        FirstName = m.FirstName,
        LastName = m.LastName,
        UserId = m.OfficeEmail != null && users.TryGetValue(m.OfficeEmail.ToLowerInvariant(), out var id) ? id : null,
        OpenedTicketsIds = [],
        Scheduled48hTicketsIds = [],
        ScheduledOver48hTicketsIds = [],
        ResolvedTicketsIds = [],
    };

    public async Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersIncludedInEmployeeReport()
    {
        var members = (await ActiveMembers()).Where(m => m.IncludeInUtilizationReportingFlag != false).ToList();
        var users = await UsersByEmail(members.Select(m => m.OfficeEmail));
        return members.Select(m => ToMember(m, users)).ToList();
    }

    public async Task<ConnectWiseSystemMember> GetSystemMemberByExchangeAccountId(int exchangeAccountId)
    {
        var email = await _db.ExchangeAccounts.Where(a => a.AccountID == exchangeAccountId).Select(a => a.PrimaryEmailAddress).FirstOrDefaultAsync();
        var member = string.IsNullOrWhiteSpace(email) ? null : await MemberByEmail(email);
        return member == null ? null : ToMember(member, await UsersByEmail([member.OfficeEmail]));
    }

    public async Task<IList<int>> GetMergedChildTicketsIds(int ticketId)
        => (await Api.All<CwTicket>(Tickets, "parentTicketId=" + ticketId)).Select(t => t.Id).ToList();

    public async Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersWithTicketDetails(DateTime? dateFrom, DateTime? dateTo, string owner = null)
    {
        var members = (await ActiveMembers()).Where(m => string.IsNullOrWhiteSpace(owner) || string.Equals(m.Identifier, owner, StringComparison.OrdinalIgnoreCase)).ToList();
        var users = await UsersByEmail(members.Select(m => m.OfficeEmail));
        var tickets = await Api.All<CwTicket>(Tickets, RangeCondition(dateFrom, dateTo));
        var schedules = await Api.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("type/identifier=\"S\"", "dateStart>=" + ConnectWiseApi.Date(DateTime.UtcNow)));
        var soon = DateTimeOffset.UtcNow.AddHours(48);
        return members.Select(m =>
        {
            var result = ToMember(m, users);
            var mine = tickets.Where(t => t.ResourceList.Contains(m.Identifier, StringComparer.OrdinalIgnoreCase)).ToList();
            var mySchedules = schedules.Where(s => string.Equals(s.Member?.Identifier, m.Identifier, StringComparison.OrdinalIgnoreCase) && s.ObjectId.HasValue).ToList();
            result.OpenedTicketsIds = mine.Where(t => !IsClosed(t)).Select(t => t.Id).ToList();
            result.ResolvedTicketsIds = mine.Where(IsClosed).Select(t => t.Id).ToList();
            result.Scheduled48hTicketsIds = mySchedules.Where(s => s.DateStart <= soon).Select(s => s.ObjectId!.Value).Distinct().ToList();
            result.ScheduledOver48hTicketsIds = mySchedules.Where(s => s.DateStart > soon).Select(s => s.ObjectId!.Value).Distinct().ToList();
            var scores = mine.Select(ToTiny).Where(t => t.SLAScore.HasValue).ToList();
            result.SlaScore = scores.Count == 0 ? 0 : (int)Math.Round(scores.Average(t => t.SLAScore!.Value));
            result.UtilizationRate = (mine.Count == 0 ? 0 : 100.0 * result.ResolvedTicketsIds.Count / mine.Count).ToString("0.#", CultureInfo.InvariantCulture);
            return result;
        }).ToList();
    }

    /// <summary>
    /// The members that the employee report lists, each with the check-in of their organization account (by e-mail) in
    /// the span (today when none is given): the last work entry's state, its lunch and the tickets of its last check-in.
    /// </summary>
    public async Task<IEnumerable<ConnectWiseSystemMemberWithCheckInDetails>> GetSystemMembersWithCheckInDetails(DateTime? dateFrom, DateTime? dateTo)
    {
        var from = dateFrom ?? DateTime.Today;
        var to = dateTo ?? from.AddDays(1);
        var members = (await GetSystemMembersIncludedInEmployeeReport()).ToList();
        var emails = members.Select(m => m.Email).Where(e => !string.IsNullOrEmpty(e)).ToList();
        var accounts = await _db.ExchangeAccounts.AsNoTracking().Where(a => emails.Contains(a.PrimaryEmailAddress)).Select(a => new { a.AccountID, a.PrimaryEmailAddress }).ToListAsync();
        var entries = CheckIn.CheckInData.Entries(_db, accounts.Select(a => a.AccountID), from, to);
        return members.Select(m =>
        {
            var account = accounts.FirstOrDefault(a => string.Equals(a.PrimaryEmailAddress, m.Email, StringComparison.OrdinalIgnoreCase));
            var entry = account == null ? null : entries.LastOrDefault(e => e.AccountId == account.AccountID);
            var points = entry?.TimeEntryPoints.OrderBy(p => p.Date).ToList() ?? [];
            var lastIn = points.LastOrDefault(p => p.Type == (int)Base.CheckIn.TimeEntryPointType.CheckIn);
            var lunch = points.FirstOrDefault(p => p.Type == (int)Base.CheckIn.TimeEntryPointType.Lunch);
            return new ConnectWiseSystemMemberWithCheckInDetails
            {
                Id = m.Id, Identifier = m.Identifier, Email = m.Email, FirstName = m.FirstName, LastName = m.LastName, UserId = m.UserId,
                OpenedTicketsIds = m.OpenedTicketsIds, Scheduled48hTicketsIds = m.Scheduled48hTicketsIds, ScheduledOver48hTicketsIds = m.ScheduledOver48hTicketsIds,
                ResolvedTicketsIds = m.ResolvedTicketsIds, SlaScore = m.SlaScore, UtilizationRate = m.UtilizationRate,
                CheckInStatus = entry == null ? "No Check-in Today"
                    : entry.EndDate is { } end ? $"Checked Out at {end.LocalDateTime:HH:mm}" : $"Checked In at {(lastIn?.Date ?? entry.StartDate).LocalDateTime:HH:mm}",
                LunchTime = lunch == null ? "" : lunch.Date.LocalDateTime.ToString("HH:mm", CultureInfo.InvariantCulture),
                Tickets = (lastIn?.TimeEntryLinks ?? []).Where(l => l.Type == CheckIn.CheckInData.TicketLink && l.Value != null).Select(l => l.Value!.Value).ToList(),
            };
        }).ToList();
    }

    public async Task<IEnumerable<ConnectWiseSystemMember>> GetAllSystemMembersLight()
    {
        var members = await ActiveMembers();
        var users = await UsersByEmail(members.Select(m => m.OfficeEmail));
        return members.Select(m => ToMember(m, users)).ToList();
    }

    public IEnumerable<ConnectWiseApiBoardStatus> GetBoardStatusesDetailed(int boardId)
        => Api.All<CwStatus>($"service/boards/{boardId}/statuses", null, "sortOrder").GetAwaiter().GetResult()
            .Select(s => new ConnectWiseApiBoardStatus { Id = s.Id, Name = s.Name, ClosedStatus = s.ClosedStatus == true, Inactive = s.Inactive == true, CustomerPortalFlag = s.CustomerPortalFlag == true, SortOrder = s.SortOrder ?? 0 }).ToList();

    public async Task<IEnumerable<ConnectWiseApiServicePriority>> GetServicePriorities()
        => (await Api.All<CwStatus>("service/priorities", null, "sortOrder")).Select(p => new ConnectWiseApiServicePriority { Id = p.Id, Name = p.Name, SortOrder = p.SortOrder ?? 0 }).ToList();

    public IEnumerable<ConnectWiseBoard> GetBoards()
        => Api.All<CwBoard>("service/boards", "inactiveFlag=false", "name").GetAwaiter().GetResult()
            .Select(b => new ConnectWiseBoard { Identifier = b.Id, Name = b.Name, IsProjectBoard = b.ProjectFlag == true }).ToList();

    public IEnumerable<ConnectWiseCompanyReference> GetCompanies()
        => Api.All<CwRef>("company/companies", "deletedFlag=false", "name").GetAwaiter().GetResult()
            .Select(c => new ConnectWiseCompanyReference { Id = c.Id, Identifier = c.Identifier, Name = c.Name }).ToList();

    /// <summary>SmileBack scores come from the fetches kept in SmileBackDataHistory: those inside the span, weighted by reviews.</summary>
    public async Task<ConnectWiseSmileBackData> GetSmileBackData(DateTime startDate, DateTime endDate, string company = null)
    {
        var start = new DateTimeOffset(startDate, TimeSpan.Zero);
        var end = new DateTimeOffset(endDate, TimeSpan.Zero);
        var rows = (await _db.SmileBackDataHistory.AsNoTracking().ToListAsync())
            .Where(r => r.StartDate >= start && r.EndDate <= end && (company == null || string.Equals(r.CompanyName, company, StringComparison.OrdinalIgnoreCase)))
            .ToList();
        var data = new ConnectWiseSmileBackData { ScoreStartDate = start, ScoreEndDate = end };
        if (rows.Count == 0)
        {
            data.ErrorMessage = "No SmileBack data was fetched for this period.";
            return data;
        }
        data.RatedReviewsCount = rows.Sum(r => r.RatedReviewsCount);
        data.TotalReviewsCount = rows.Sum(r => r.TotalReviewsCount);
        data.Score = data.RatedReviewsCount == 0 ? 0 : Math.Round(rows.Sum(r => r.Score * r.RatedReviewsCount) / data.RatedReviewsCount, 1);
        data.ResponseRate = data.TotalReviewsCount == 0 ? 0 : Math.Round(100.0 * data.RatedReviewsCount / data.TotalReviewsCount, 1);
        return data;
    }

    /// <summary>A member's SmileBack figures are those of the companies of the tickets it worked on.</summary>
    public async Task<ConnectWiseSmileBackData> GetSmileBackDataByUserId(int userId, DateTime startDate, DateTime endDate)
    {
        var member = await MemberOfUser(userId);
        if (member == null)
            return new ConnectWiseSmileBackData { ScoreStartDate = startDate, ScoreEndDate = endDate, ErrorMessage = "The user is not a ConnectWise member." };
        var companies = (await SlaTickets(member.Identifier, null, null, startDate, endDate)).Select(t => t.Company?.Name).Where(n => n != null).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var parts = new List<ConnectWiseSmileBackData>();
        foreach (var company in companies)
            parts.Add(await GetSmileBackData(startDate, endDate, company));
        var rated = parts.Sum(p => p.RatedReviewsCount);
        var total = parts.Sum(p => p.TotalReviewsCount);
        return new ConnectWiseSmileBackData
        {
            ScoreStartDate = startDate, ScoreEndDate = endDate, RatedReviewsCount = rated, TotalReviewsCount = total,
            Score = rated == 0 ? 0 : Math.Round(parts.Sum(p => p.Score * p.RatedReviewsCount) / rated, 1),
            ResponseRate = total == 0 ? 0 : Math.Round(100.0 * rated / total, 1),
            ErrorMessage = rated == 0 ? "No SmileBack data was fetched for this period." : null,
        };
    }

    /// <summary>The SLA details as a CSV sheet (the Enterprise Server carries no Excel writer); Excel opens it as is.</summary>
    public async Task<byte[]> ExportSLADetailsToExcel(DateTime? dateFrom, DateTime? dateTo, string owner, string type)
    {
        var rows = (await SlaTickets(owner, type, null, dateFrom, dateTo)).Select(ToTiny);
        var csv = new StringBuilder("Id,Priority,Summary,Company,Board,Techs,SLA,Respond,Plan,Resolved\n");
        foreach (var t in rows)
            csv.AppendLine(string.Join(",", new[] { t.Id, t.PriorityName, t.Summary, t.Company, t.Board, string.Join(" ", t.Techs), Num(t.SLAScore), Num(t.SlaScoreRespond), Num(t.SlaScorePlan), Num(t.SlaScoreResolved) }.Select(Csv)));
        return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray();
    }

    private static string Num(double? v) => v?.ToString("0.#", CultureInfo.InvariantCulture) ?? string.Empty;

    private static string Csv(string v) => v == null ? string.Empty : v.IndexOfAny([',', '"', '\n', '\r']) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;

    private static readonly string[] OpportunityColumns = ["Company", "Name", "SalesRep", "Status", "Stage", "ExpectedCloseDate", "Revenue"];

    /// <summary>The opportunities sheet's header row, which <see cref="SetOpportunitiesExcelReport"/> reads back.</summary>
    public Task<byte[]> GetOpportunitiesTemplate()
        => Task.FromResult(Encoding.UTF8.GetBytes(string.Join(",", OpportunityColumns) + "\n"));

    /// <summary>Each row of the sheet becomes a ConnectWise opportunity of its company, with the policy's defaults where blank.</summary>
    public async Task<bool> SetOpportunitiesExcelReport(byte[] excelReport)
    {
        var lines = Encoding.UTF8.GetString(excelReport ?? []).TrimStart('\uFEFF').Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (lines.Length == 0 || !lines[0].StartsWith(OpportunityColumns[0], StringComparison.OrdinalIgnoreCase))
            return false;
        foreach (var cells in lines.Skip(1).Select(l => l.Split(',').Select(c => c.Trim().Trim('"')).ToArray()).Where(c => c.Length >= 2))
        {
            string Cell(int i, string fallback) => i < cells.Length && cells[i].Length > 0 ? cells[i] : fallback;
            await Api.Post<CwRef>("sales/opportunities", new
            {
                name = cells[1],
                company = new { identifier = cells[0] },
                primarySalesRep = new { identifier = Cell(2, Api.Policy["ConnectWisePolicyOpportunitySalesRepIdentityDefault"]) },
                status = new { name = Cell(3, Api.Policy["ConnectWisePolicyOpportunityStatusNameDefault"]) },
                stage = new { name = Cell(4, Api.Policy["ConnectWisePolicyOpportunityStageNameDefault"]) },
                expectedCloseDate = Cell(5, null),
            });
        }
        return true;
    }
}
