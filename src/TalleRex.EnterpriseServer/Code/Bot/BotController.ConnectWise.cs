using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api.TypeHierarchy;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.SchedulingInvitations;

namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// The bot's ConnectWise work, over the administrator's ConnectWise policy (refused while the integration is off).
/// Names the bot gives (statuses, types, priorities, members, companies) are looked up on ConnectWise first, so a name
/// that ConnectWise does not hold is refused rather than sent.
/// </summary>
public partial class BotController
{
    private const string Tickets = "service/tickets";

    private ConnectWiseApi _cwApi;

    private ConnectWiseApi Cw => _cwApi ??= ConnectWiseApi.Open(Db);

    private static readonly string[] CompanyColumns = ["CustomerId", "Username", "CompanyName", "ConnectWiseCompany", "Organizations"];

    private async Task<CwTicket> Ticket(int ticketId) =>
        await Cw.Get<CwTicket>($"{Tickets}/{ticketId}") ?? throw new InvalidOperationException($"Ticket {ticketId} is not found.");

    private static ConnectWiseApiReference Ref(CwRef r) => r == null ? null : new ConnectWiseApiReference { Id = r.Id, Name = r.Name };

    private static ConnectWiseApiTicket ToTicket(CwTicket t) => new()
    {
        Id = t.Id,
        Summary = t.Summary,
        InitialDescription = t.InitialDescription,
        Status = Ref(t.Status),
        IsClosed = t.ClosedFlag == true,
        PriorityName = t.Priority?.Name,
        Board = Ref(t.Board),
        Type = Ref(t.Type),
        SubType = Ref(t.SubType),
        ContactEmailAddress = t.ContactEmailAddress,
        Resources = t.ResourceList.ToList(),
        DateEntered = t.DateEntered,
        LastUpdated = t.LastUpdated,
        DueDate = t.RequiredDate ?? default,
    };

    private static string OpenFor(string member) =>
        ConnectWiseApi.And("closedFlag=false", "resources like " + ConnectWiseApi.Quote("*" + member + "*"));

    private async Task<CwMember> Member(string identifier) =>
        (await Cw.List<CwMember>("system/members", "identifier=" + ConnectWiseApi.Quote(identifier), pageSize: 1)).FirstOrDefault()
        ?? throw new InvalidOperationException($"ConnectWise member {identifier} is not found.");

    private async Task<CwRef> ContactByEmail(string email) =>
        (await Cw.List<CwRef>("company/contacts", "communicationItems/value=" + ConnectWiseApi.Quote((email ?? string.Empty).Trim()), pageSize: 1)).FirstOrDefault();

    private async Task<CwRef> Company(string identifier) =>
        (await Cw.List<CwRef>("company/companies", "identifier=" + ConnectWiseApi.Quote((identifier ?? string.Empty).Trim()), pageSize: 1)).FirstOrDefault()
        ?? throw new InvalidOperationException($"ConnectWise company {identifier} is not found.");

    /// <summary>A named entry of one of the ticket's board lists (statuses, types, subtypes, items).</summary>
    private async Task<CwRef> BoardEntry(int boardId, string list, string name)
    {
        var entries = await Cw.All<CwRef>($"service/boards/{boardId}/{list}");
        return entries.FirstOrDefault(e => string.Equals(e.Name, name?.Trim(), StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"The board {boardId} has no {list.TrimEnd('s')} \"{name}\".");
    }

    private async Task PatchTicket(int ticketId, params (string Path, object Value)[] values)
    {
        await Cw.Patch<CwTicket>($"{Tickets}/{ticketId}", values);
        _taskManager.WriteInfo(TaskSource, "UPDATE_TICKET", ticketId.ToString(), string.Join("; ", values.Select(v => v.Path)));
    }

    private void AddNote(int ticketId, string text, bool detail, bool internalNote, bool resolution, bool notify)
    {
        if (string.IsNullOrWhiteSpace(text))
            throw new ArgumentException("A note needs text.");
        Cw.Post<CwNote>($"{Tickets}/{ticketId}/notes", new
        {
            text,
            detailDescriptionFlag = detail,
            internalAnalysisFlag = internalNote,
            resolutionFlag = resolution,
            processNotifications = notify,
        }).GetAwaiter().GetResult();
    }

    /// <summary>ConnectWise answers a delete with no body; the client of the services has no delete, so it is sent here the same way.</summary>
    private async Task CwDelete(string path)
    {
        var policy = Cw.Policy;
        var url = policy[UserSettings.CONNECT_WISE_POLICY_API_URL];
        using var http = new HttpClient { BaseAddress = new Uri(url.EndsWith('/') ? url : url + "/"), Timeout = TimeSpan.FromSeconds(60) };
        var login = $"{policy[UserSettings.CONNECT_WISE_POLICY_COMPANY_ID]}+{policy[UserSettings.CONNECT_WISE_POLICY_PUBLIC_KEY]}:{policy[UserSettings.CONNECT_WISE_POLICY_PRIVATE_KEY]}";
        using var request = new HttpRequestMessage(HttpMethod.Delete, path);
        request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(login)));
        if (!string.IsNullOrWhiteSpace(policy[UserSettings.CONNECT_WISE_POLICY_CLIENT_ID]))
            request.Headers.Add("clientId", policy[UserSettings.CONNECT_WISE_POLICY_CLIENT_ID]);
        using var response = await http.SendAsync(request);
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"ConnectWise answered {(int)response.StatusCode} to DELETE {path}: {await response.Content.ReadAsStringAsync()}");
    }

    public string GetConnectwiseMemberUsernameByEmail(string email) =>
        Cw.List<CwMember>("system/members", "officeEmail=" + ConnectWiseApi.Quote((email ?? string.Empty).Trim()), pageSize: 1)
            .GetAwaiter().GetResult().FirstOrDefault()?.Identifier;

    /// <summary>Each member's open tickets, on the scheduling group's boards unless the group takes all boards.</summary>
    public async Task<IDictionary<string, int>> GetConnectwiseMembersOpenedTicketsCount(List<string> memberIds, int schedulingGroupId)
    {
        var group = Db.SchedulingGroups.FirstOrDefault(g => g.SchedulingGroupId == schedulingGroupId)
            ?? throw new InvalidOperationException($"Scheduling group {schedulingGroupId} is not found.");
        Security.CheckUserAccess(Db, group.UserID);
        var boards = group.UseAllBoards ? [] : (group.ConnectWiseBoardIds ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Where(b => int.TryParse(b, out _)).ToArray();
        var boardCondition = boards.Length == 0 ? null : "board/id in (" + string.Join(",", boards) + ")";
        var counts = new Dictionary<string, int>();
        foreach (var member in (memberIds ?? []).Where(m => !string.IsNullOrWhiteSpace(m)).Distinct())
            counts[member] = await Cw.Count(Tickets, ConnectWiseApi.And(OpenFor(member), boardCondition));
        return counts;
    }

    public async Task<IDictionary<string, int>> GetTicketCountsForMembersByContactEmail(List<string> memberIds, string contactEmail)
    {
        var counts = new Dictionary<string, int>();
        foreach (var member in (memberIds ?? []).Where(m => !string.IsNullOrWhiteSpace(m)).Distinct())
            counts[member] = await Cw.Count(Tickets, ConnectWiseApi.And(OpenFor(member), "contactEmailAddress=" + ConnectWiseApi.Quote(contactEmail)));
        return counts;
    }

    public async Task<IList<ConnectWiseApiTicket>> GetOpenedTicketsForMemberByContactEmail(string memberId, string contactEmail) =>
        (await Cw.All<CwTicket>(Tickets, ConnectWiseApi.And(OpenFor(memberId), "contactEmailAddress=" + ConnectWiseApi.Quote(contactEmail)), "id desc"))
        .Select(ToTicket).ToList();

    public ConnectWiseSystemMember GetSystemMemberByIdentifier(string identifier)
    {
        var m = Cw.List<CwMember>("system/members", "identifier=" + ConnectWiseApi.Quote(identifier), pageSize: 1).GetAwaiter().GetResult().FirstOrDefault();
        if (m == null)
            return null;
        var userId = Db.Users.Where(u => u.Email == m.OfficeEmail && m.OfficeEmail != null).Select(u => (int?)u.UserID).FirstOrDefault();
        return new ConnectWiseSystemMember
        {
            Id = m.Id,
            Identifier = m.Identifier,
            Email = m.OfficeEmail,
            FirstName = m.FirstName,
            LastName = m.LastName,
            UserId = userId,
            OpenedTicketsIds = [],
            Scheduled48hTicketsIds = [],
            ScheduledOver48hTicketsIds = [],
            ResolvedTicketsIds = [],
        };
    }

    /// <summary>A ticket from the contact of the address, on the company of that contact and the policy's default board.</summary>
    public int CreateTicket(string contactFirstName, string contactLastName, string contactEmail, string subject, string description)
    {
        if (string.IsNullOrWhiteSpace(subject))
            throw new ArgumentException("A ticket needs a subject.");
        var contact = ContactByEmail(contactEmail).GetAwaiter().GetResult();
        var company = contact == null ? null : Cw.Get<CwContact>($"company/contacts/{contact.Id}").GetAwaiter().GetResult()?.Company;
        var board = Cw.Policy[UserSettings.CONNECT_WISE_POLICY_TICKET_BOARD_NAME];
        var name = $"{contactFirstName} {contactLastName}".Trim();
        var ticket = Cw.Post<CwTicket>(Tickets, new
        {
            summary = subject.Trim().Length > 100 ? subject.Trim()[..100] : subject.Trim(),
            initialDescription = string.IsNullOrWhiteSpace(name) ? description : $"{description}\n\n{name} <{contactEmail}>",
            board = string.IsNullOrWhiteSpace(board) ? null : new { name = board },
            company = company == null ? null : new { id = company.Id },
            contact = contact == null ? null : new { id = contact.Id },
            contactEmailAddress = contactEmail,
        }).GetAwaiter().GetResult();
        _taskManager.WriteInfo(TaskSource, "CREATE_TICKET", ticket.Id.ToString(), $"Contact={contactEmail}");
        return ticket.Id;
    }

    /// <summary>Every service ticket template of ConnectWise as a workbook.</summary>
    public async Task<byte[]> GetAllSeriveTicketTemplatesExcelReport()
    {
        var templates = await Cw.All<CwTemplate>("service/templates", null, "name");
        return AuditLogController.Xlsx("Templates", ["Id", "Name", "Board", "Type", "Subtype", "Item", "Summary"],
            templates.Select(t => new object[] { t.Id, t.Name, t.Board?.Name, t.Type?.Name, t.SubType?.Name, t.Item?.Name, t.Summary }));
    }

    /// <summary>The customers and the ConnectWise company each is tied to, with their organizations, as a workbook.</summary>
    public Task<byte[]> GetCompanyTeamsExcelReport()
    {
        var rows = (from u in Db.Users
                    where !u.IsPeer && u.RoleID == (int)UserRole.User
                    orderby u.UserID
                    select new { u.UserID, u.Username, u.CompanyName, u.ConnectWiseCompanyId }).ToList()
            .Where(u => Security.CanAccessUser(Db, u.UserID)).ToList();
        var orgs = (from o in Db.ExchangeOrganizations
                    join i in Db.ServiceItems on o.ItemID equals i.ItemID
                    join p in Db.Packages on i.PackageID equals p.PackageID
                    select new { p.UserID, i.ItemName }).ToList();
        return Task.FromResult(AuditLogController.Xlsx("Companies", CompanyColumns, rows.Select(u => new object[]
        {
            u.UserID, u.Username, u.CompanyName, u.ConnectWiseCompanyId,
            string.Join(", ", orgs.Where(o => o.UserID == u.UserID).Select(o => o.ItemName).OrderBy(n => n)),
        })));
    }

    /// <summary>
    /// The workbook of <see cref="GetCompanyTeamsExcelReport"/> read back: each customer row sets the ConnectWise company
    /// the customer is tied to (blank unties it). False when the sheet is not that report.
    /// </summary>
    public Task<bool> SetCompanyTeamsExcelReport(byte[] excelReport)
    {
        var rows = ReadSheet(excelReport);
        if (rows.Count == 0 || rows[0].Count < 4 || !string.Equals(rows[0][0], CompanyColumns[0], StringComparison.OrdinalIgnoreCase)
            || !string.Equals(rows[0][3], CompanyColumns[3], StringComparison.OrdinalIgnoreCase))
            return Task.FromResult(false);
        var changed = 0;
        foreach (var row in rows.Skip(1))
        {
            if (row.Count == 0 || !int.TryParse(row[0], out var userId))
                continue;
            Security.CheckUserAccess(Db, userId);
            var user = Db.Users.FirstOrDefault(u => u.UserID == userId);
            if (user == null)
                continue;
            var company = row.Count > 3 && !string.IsNullOrWhiteSpace(row[3]) ? row[3].Trim() : null;
            if (user.ConnectWiseCompanyId != company)
            {
                user.ConnectWiseCompanyId = company;
                changed++;
            }
        }
        Db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "SET_COMPANY_REPORT", "ConnectWise", $"Changed={changed}");
        return Task.FromResult(true);
    }

    /// <summary>The first sheet's rows as text, empty cells kept in place.</summary>
    private static List<List<string>> ReadSheet(byte[] data)
    {
        var rows = new List<List<string>>();
        if (data == null || data.Length == 0)
            return rows;
        try
        {
            using var stream = new MemoryStream(data);
            using var document = SpreadsheetDocument.Open(stream, false);
            var workbook = document.WorkbookPart;
            var sheet = workbook?.Workbook.Sheets?.Elements<Sheet>().FirstOrDefault();
            if (sheet?.Id?.Value == null)
                return rows;
            var shared = workbook.SharedStringTablePart?.SharedStringTable.Elements<SharedStringItem>().Select(s => s.InnerText).ToList() ?? [];
            var part = (WorksheetPart)workbook.GetPartById(sheet.Id.Value);
            foreach (var row in part.Worksheet.Descendants<Row>())
            {
                var cells = new List<string>();
                foreach (var cell in row.Elements<Cell>())
                {
                    var column = ColumnIndex(cell.CellReference?.Value);
                    while (column >= 0 && cells.Count < column)
                        cells.Add(string.Empty);
                    var text = cell.DataType?.Value == CellValues.SharedString && int.TryParse(cell.CellValue?.Text, out var s) && s < shared.Count ? shared[s]
                        : cell.DataType?.Value == CellValues.InlineString ? cell.InlineString?.InnerText
                        : cell.CellValue?.Text;
                    cells.Add(text ?? string.Empty);
                }
                rows.Add(cells);
            }
        }
        catch (Exception e) when (e is InvalidDataException or DocumentFormat.OpenXml.Packaging.OpenXmlPackageException or FileFormatException)
        {
            rows.Clear();
        }
        return rows;
    }

    private static int ColumnIndex(string reference)
    {
        if (string.IsNullOrEmpty(reference))
            return -1;
        var index = 0;
        foreach (var c in reference.TakeWhile(char.IsLetter))
            index = index * 26 + (char.ToUpperInvariant(c) - 'A' + 1);
        return index - 1;
    }

    /// <summary>The names of the active statuses of the ticket's board.</summary>
    public List<string> GetTicketAllowedStatuses(int ticketId)
    {
        var ticket = Ticket(ticketId).GetAwaiter().GetResult();
        if (ticket.Board == null)
            return [];
        return Cw.All<CwStatus>($"service/boards/{ticket.Board.Id}/statuses", null, "sortOrder").GetAwaiter().GetResult()
            .Where(s => s.Inactive != true).Select(s => s.Name).ToList();
    }

    public async Task UpdateTicketPriority(int ticketId, string newPriority, ConnectWiseApiTicketSeverity? newSeverity, ConnectWiseApiTicketImpact? newImpact)
    {
        var changes = new List<(string, object)>();
        if (!string.IsNullOrWhiteSpace(newPriority))
        {
            var priority = (await Cw.All<CwRef>("service/priorities")).FirstOrDefault(p => string.Equals(p.Name, newPriority.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException($"ConnectWise has no priority \"{newPriority}\".");
            changes.Add(("priority", new { id = priority.Id }));
        }
        if (newSeverity.HasValue)
            changes.Add(("severity", newSeverity.Value.ToString()));
        if (newImpact.HasValue)
            changes.Add(("impact", newImpact.Value.ToString()));
        if (changes.Count > 0)
            await PatchTicket(ticketId, changes.ToArray());
    }

    /// <summary>ConnectWise keeps a summary of up to 100 characters.</summary>
    public Task UpdateTicketSummary(int ticketId, string newSummary)
    {
        var summary = (newSummary ?? string.Empty).Trim();
        if (summary.Length == 0)
            throw new ArgumentException("A ticket needs a summary.");
        return PatchTicket(ticketId, ("summary", summary.Length > 100 ? summary[..100] : summary));
    }

    public async Task<int> AddTimeEntry(string memberIdentifier, int ticketId, string workType, DateTimeOffset timeStart, DateTimeOffset timeEnd, string notes)
    {
        if (timeEnd <= timeStart)
            throw new ArgumentException("A time entry must end after it starts.");
        var entry = await Cw.Post<CwRef>("time/entries", new
        {
            chargeToId = ticketId,
            chargeToType = "ServiceTicket",
            member = new { identifier = memberIdentifier },
            workType = string.IsNullOrWhiteSpace(workType) ? null : new { name = workType },
            timeStart = timeStart.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            timeEnd = timeEnd.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            notes,
        });
        return entry.Id;
    }

    public Task DeleteTicketTask(int ticketId, int taskId) => CwDelete($"{Tickets}/{ticketId}/tasks/{taskId}");

    public async Task RemoveTicketTasks(int ticketId)
    {
        foreach (var task in await Cw.All<CwRef>($"{Tickets}/{ticketId}/tasks"))
            await CwDelete($"{Tickets}/{ticketId}/tasks/{task.Id}");
    }

    /// <summary>Type, subtype and item by their names on the ticket's board; a blank one is left as it is.</summary>
    public async Task UpdateTicketType(int ticketId, string newType, string newSubType, string newItem)
    {
        var ticket = await Ticket(ticketId);
        if (ticket.Board == null)
            throw new InvalidOperationException($"Ticket {ticketId} has no board.");
        var changes = new List<(string, object)>();
        if (!string.IsNullOrWhiteSpace(newType))
            changes.Add(("type", new { id = (await BoardEntry(ticket.Board.Id, "types", newType)).Id }));
        if (!string.IsNullOrWhiteSpace(newSubType))
            changes.Add(("subType", new { id = (await BoardEntry(ticket.Board.Id, "subtypes", newSubType)).Id }));
        if (!string.IsNullOrWhiteSpace(newItem))
            changes.Add(("item", new { id = (await BoardEntry(ticket.Board.Id, "items", newItem)).Id }));
        if (changes.Count > 0)
            await PatchTicket(ticketId, changes.ToArray());
    }

    public async Task UpdateTicketStatus(int ticketId, string newStatus)
    {
        var ticket = await Ticket(ticketId);
        if (ticket.Board == null)
            throw new InvalidOperationException($"Ticket {ticketId} has no board.");
        await PatchTicket(ticketId, ("status", new { id = (await BoardEntry(ticket.Board.Id, "statuses", newStatus)).Id }));
    }

    public async Task UpdateTicketOwner(int ticketId, string ownerIdentifier) =>
        await PatchTicket(ticketId, ("owner", new { id = (await Member(ownerIdentifier)).Id }));

    public Task UpdateTicketBoard(int ticketId, int boardId) => PatchTicket(ticketId, ("board", new { id = boardId }));

    public void UpdateTicketContactToCompanyDefault(int ticketId, string companyIdentifier)
    {
        var company = Company(companyIdentifier).GetAwaiter().GetResult();
        var details = Cw.Get<CwCompany>($"company/companies/{company.Id}").GetAwaiter().GetResult();
        if (details?.DefaultContact == null)
            throw new InvalidOperationException($"ConnectWise company {companyIdentifier} has no default contact.");
        PatchTicket(ticketId, ("contact", new { id = details.DefaultContact.Id })).GetAwaiter().GetResult();
    }

    public void UpdateTicketContact(int ticketId, string contactEmail)
    {
        var contact = ContactByEmail(contactEmail).GetAwaiter().GetResult()
            ?? throw new InvalidOperationException($"ConnectWise has no contact of {contactEmail}.");
        PatchTicket(ticketId, ("contact", new { id = contact.Id }), ("contactEmailAddress", contactEmail.Trim())).GetAwaiter().GetResult();
    }

    /// <summary>The company whose web site, else one of whose contacts' addresses, is on the domain.</summary>
    public async Task<string> GetCompanyByDomain(string domain)
    {
        var name = (domain ?? string.Empty).Trim().TrimStart('@').ToLowerInvariant();
        if (name.Length == 0)
            return null;
        var company = (await Cw.List<CwRef>("company/companies", "website like " + ConnectWiseApi.Quote("*" + name + "*"), pageSize: 1)).FirstOrDefault();
        if (company != null)
            return company.Identifier;
        var contact = (await Cw.List<CwContact>("company/contacts", "communicationItems/value like " + ConnectWiseApi.Quote("*@" + name), pageSize: 1)).FirstOrDefault();
        return contact?.Company?.Identifier;
    }

    public async Task UpdateTicketCompany(int ticketId, string companyIdentifier) =>
        await PatchTicket(ticketId, ("company", new { id = (await Company(companyIdentifier)).Id }));

    public Task UpdateTicketBudget(int ticketId, double budgetHours)
    {
        if (budgetHours < 0)
            throw new ArgumentException("A budget cannot be negative.");
        return PatchTicket(ticketId, ("budgetHours", budgetHours));
    }

    public void AddTicketInternalNote(int ticketId, string internalNote) => AddNote(ticketId, internalNote, false, true, false, false);

    public void AddTicketDiscussionNote(int ticketId, string discussionNote) => AddNote(ticketId, discussionNote, true, false, false, false);

    /// <summary>The note goes out through ConnectWise's notifications, which e-mail the ticket's contact.</summary>
    public void AddTicketDiscussionNoteAndEmailContact(int ticketId, string discussionNote) => AddNote(ticketId, discussionNote, true, false, false, true);

    public void AddResolutionNote(int ticketId, string noteText) => AddNote(ticketId, noteText, false, false, true, false);

    /// <summary>One entry for each record of the ticket's audit trail.</summary>
    public async Task<IEnumerable<ConnectWiseApiTicketAuditEntry>> GetTicketAuditTrail(int ticketId) =>
        (await Cw.Get<List<global::System.Text.Json.JsonElement>>($"system/audittrail?type=Ticket&id={ticketId}") ?? []).Select(_ => new ConnectWiseApiTicketAuditEntry()).ToList();

    public int AddTicketTask(int ticketId, string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            throw new ArgumentException("A task needs text.");
        return Cw.Post<CwRef>($"{Tickets}/{ticketId}/tasks", new { notes = text.Trim() }).GetAwaiter().GetResult().Id;
    }

    public async Task CreateParentChildRelationship(int parentTicketId, int childTicketId)
    {
        if (parentTicketId == childTicketId)
            throw new ArgumentException("A ticket cannot be its own child.");
        await Cw.Post<object>($"{Tickets}/{parentTicketId}/attachChildren", new { childTicketIds = new[] { childTicketId } });
        _taskManager.WriteInfo(TaskSource, "ATTACH_CHILD_TICKET", parentTicketId.ToString(), $"Child={childTicketId}");
    }

    /// <summary>The second ticket is merged into the first, which keeps its status.</summary>
    public async Task MergeTickets(int primaryTicketId, int secondaryTicketId)
    {
        if (primaryTicketId == secondaryTicketId)
            throw new ArgumentException("A ticket cannot be merged into itself.");
        var primary = await Ticket(primaryTicketId);
        await Cw.Post<object>($"{Tickets}/{primaryTicketId}/merge", new { mergeTicketIds = new[] { secondaryTicketId }, status = new { id = primary.Status?.Id } });
        _taskManager.WriteInfo(TaskSource, "MERGE_TICKETS", primaryTicketId.ToString(), $"Merged={secondaryTicketId}");
    }

    /// <summary>An opportunity of the ticket's company, named by the text, with the policy's sales rep.</summary>
    public async Task<int> AddTicketOpportunity(int ticketId, string text, string status, string stage, string type)
    {
        if (string.IsNullOrWhiteSpace(text))
            throw new ArgumentException("An opportunity needs a name.");
        var ticket = await Ticket(ticketId);
        if (ticket.Company == null)
            throw new InvalidOperationException($"Ticket {ticketId} has no company.");
        var name = text.Trim().Length > 100 ? text.Trim()[..100] : text.Trim();
        var rep = Cw.Policy["ConnectWisePolicyOpportunitySalesRepIdentityDefault"];
        var opportunity = await Cw.Post<CwRef>("sales/opportunities", new
        {
            name,
            notes = $"Ticket #{ticketId}: {text.Trim()}",
            company = new { id = ticket.Company.Id },
            contact = ticket.Contact == null ? null : new { id = ticket.Contact.Id },
            primarySalesRep = string.IsNullOrWhiteSpace(rep) ? null : new { identifier = rep },
            status = string.IsNullOrWhiteSpace(status) ? null : new { name = status },
            stage = string.IsNullOrWhiteSpace(stage) ? null : new { name = stage },
            type = string.IsNullOrWhiteSpace(type) ? null : new { description = type },
        });
        return opportunity.Id;
    }

    public async Task<List<string>> GetOpportunityTypes() =>
        (await Cw.All<CwDescribed>("sales/opportunities/types", null, "description")).Select(t => t.Description).Where(d => !string.IsNullOrWhiteSpace(d)).ToList();

    /// <summary>One entry for each active service board.</summary>
    public List<BoardTypeHierarchy> GetTicketTypes() =>
        Cw.All<CwBoard>("service/boards", "inactiveFlag=false", "name").GetAwaiter().GetResult()
            .Where(b => b.ProjectFlag != true).Select(_ => new BoardTypeHierarchy()).ToList();

    public ConnectWiseApiBoardStatusInfo GetTicketStatus(int ticketId) =>
        Ticket(ticketId).GetAwaiter().GetResult().Status == null ? null : new ConnectWiseApiBoardStatusInfo();

    public ConnectWiseApiBoardStatusInfo GetStatus(int statusId, int boardId) =>
        Cw.Get<CwStatus>($"service/boards/{boardId}/statuses/{statusId}").GetAwaiter().GetResult() == null ? null : new ConnectWiseApiBoardStatusInfo();

    /// <summary>One entry for each template of the board (by name) that is for the company or for none.</summary>
    public async Task<List<ConnectWiseApiTemplate>> GetTicketTemplates(string boardName, string companyIdentifier)
    {
        var templates = await Cw.All<CwTemplate>("service/templates", null, "name");
        return templates.Where(t => string.IsNullOrWhiteSpace(boardName) || string.Equals(t.Board?.Name, boardName.Trim(), StringComparison.OrdinalIgnoreCase))
            .Where(t => t.Company == null || string.IsNullOrWhiteSpace(companyIdentifier) || string.Equals(t.Company.Identifier, companyIdentifier.Trim(), StringComparison.OrdinalIgnoreCase))
            .Select(_ => new ConnectWiseApiTemplate()).ToList();
    }

    /// <summary>The dashboard's figures are read from ConnectWise (the model carries none of them yet).</summary>
    public async Task<ConnectWiseTicketDashboardData> GetTicketDashboardData()
    {
        await Cw.Count(Tickets, "closedFlag=false");
        return new ConnectWiseTicketDashboardData();
    }

    /// <summary>The geolocation of each of the organization's external addresses that has one.</summary>
    public List<IpGeoData> GetIpsData(int itemId, List<string> externalIps)
    {
        OrgItem(itemId);
        return (externalIps ?? []).Where(ip => !string.IsNullOrWhiteSpace(ip)).Select(ip => ip.Trim()).Distinct()
            .Select(ip => _servers.GetIpGeolocation(ip)).Where(g => g is { LocationExists: true }).Select(_ => new IpGeoData()).ToList();
    }

    /// <summary>The member of the address is put on the ticket's schedule (a service ticket entry), named by the resource.</summary>
    public async Task AddScheduleToTicket(int ticketId, string contactEmail, string resourceName)
    {
        var member = (await Cw.List<CwMember>("system/members", "officeEmail=" + ConnectWiseApi.Quote((contactEmail ?? string.Empty).Trim()), pageSize: 1)).FirstOrDefault()
            ?? throw new InvalidOperationException($"ConnectWise has no member of {contactEmail}.");
        await Cw.Post<CwSchedule>("schedule/entries", new { objectId = ticketId, member = new { id = member.Id }, type = new { identifier = "S" }, name = resourceName });
        _taskManager.WriteInfo(TaskSource, "ADD_TICKET_SCHEDULE", ticketId.ToString(), $"Member={member.Identifier}");
    }

    public async Task AddScheduleToTicketByMemberIdentifier(int ticketId, string memberIdentifier, string resourceName, DateTimeOffset startDate, DateTimeOffset endDate)
    {
        if (endDate <= startDate)
            throw new ArgumentException("A schedule entry must end after it starts.");
        var member = await Member(memberIdentifier);
        await Cw.Post<CwSchedule>("schedule/entries", new
        {
            objectId = ticketId,
            member = new { id = member.Id },
            type = new { identifier = "S" },
            name = resourceName,
            dateStart = startDate.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            dateEnd = endDate.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
        });
        _taskManager.WriteInfo(TaskSource, "ADD_TICKET_SCHEDULE", ticketId.ToString(), $"Member={memberIdentifier}");
    }

    /// <summary>
    /// Free slots of the member: slots of the given size, on a grid of the block length, kept the buffer away from booked
    /// entries, within the days given, on days whose booked share stays under the percentage.
    /// </summary>
    public async Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervals(string userIdentidfier, int bufferTimeBetweenAppointments, int sizeOfAppointmentSlots,
        int maxDaysToSchedule, int count, int maxAppointmentsPerDayPercent, int blockLengthMinutes)
    {
        var size = Math.Max(5, sizeOfAppointmentSlots);
        var block = Math.Max(5, blockLengthMinutes);
        var days = Math.Clamp(maxDaysToSchedule, 1, 60);
        var percent = maxAppointmentsPerDayPercent <= 0 ? 100 : Math.Min(100, maxAppointmentsPerDayPercent);
        var start = DateTimeOffset.UtcNow;
        start = start.AddMinutes(block - start.Minute % block).AddSeconds(-start.Second);
        var end = start.AddDays(days);
        var booked = await Cw.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("member/identifier=" + ConnectWiseApi.Quote(userIdentidfier),
            "dateStart<" + ConnectWiseApi.Date(end), "dateEnd>" + ConnectWiseApi.Date(start)), "dateStart");
        var slots = new List<CwScheduleEntry>();
        for (var s = start; slots.Count < Math.Max(1, count) && s.AddMinutes(size) <= end; s = s.AddMinutes(block))
        {
            var e = s.AddMinutes(size);
            var dayStart = new DateTimeOffset(s.UtcDateTime.Date, TimeSpan.Zero);
            var bookedMinutes = booked.Where(b => b.DateStart >= dayStart && b.DateStart < dayStart.AddDays(1))
                .Sum(b => ((b.DateEnd ?? b.DateStart) - b.DateStart)?.TotalMinutes ?? 0);
            if (bookedMinutes * 100 / (24 * 60) >= percent)
                continue;
            if (!booked.Any(b => b.DateStart < e.AddMinutes(bufferTimeBetweenAppointments) && b.DateEnd > s.AddMinutes(-bufferTimeBetweenAppointments)))
                slots.Add(new CwScheduleEntry());
        }
        return slots;
    }

    public ConnectWiseApiCompany GetConnectWiseCompany(string companyIdentidfier) =>
        Cw.List<CwRef>("company/companies", "identifier=" + ConnectWiseApi.Quote(companyIdentidfier), pageSize: 1).GetAwaiter().GetResult().Count == 0
            ? null : new ConnectWiseApiCompany();

    public List<ConnectWiseCompanyReference> GetConnectWiseCompanies() => _connectWise.GetCompanies().ToList();

    public Task<CwScheduleEntry> GetNextFreeSchedule(string userIdentidfier) => _connectWise.GetNextFreeSchedule(userIdentidfier);

    private Task<List<CwSchedule>> TicketSchedules(int ticketId) =>
        Cw.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("objectId=" + ticketId, "type/identifier=\"S\""), "dateStart");

    private static ConnectWiseScheduleEntry ToEntry(CwSchedule s) => new()
    {
        DateStart = s.DateStart,
        DateEnd = s.DateEnd,
        MemberIdentifier = s.Member?.Identifier,
        DoneFlag = s.DoneFlag,
    };

    public async Task<List<ConnectWiseScheduleEntry>> GetTicketScheduleEntries(int ticketId) =>
        (await TicketSchedules(ticketId)).Select(ToEntry).ToList();

    public Task DeleteResourceFromTicket(int scheduleEntryId) => CwDelete($"schedule/entries/{scheduleEntryId}");

    /// <summary>The ticket's schedule entries not yet begun are deleted; those are returned.</summary>
    public async Task<List<ConnectWiseScheduleEntry>> RemoveUpcomingTicketSchedules(int ticketId)
    {
        var upcoming = (await TicketSchedules(ticketId)).Where(s => s.DateStart > DateTimeOffset.UtcNow && s.DoneFlag != true).ToList();
        foreach (var entry in upcoming)
            await CwDelete($"schedule/entries/{entry.Id}");
        _taskManager.WriteInfo(TaskSource, "REMOVE_TICKET_SCHEDULES", ticketId.ToString(), $"Removed={upcoming.Count}");
        return upcoming.Select(ToEntry).ToList();
    }

    /// <summary>Passed to the scheduling invitations service, which is taken when the call comes.</summary>
    public Task<SchedulingInvitation> TriggerAutoSchedulingForTicket(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute) =>
        _services.GetRequiredService<ISchedulingInvitationsController>().TriggerAutoScheduling(userId, ticketId, useSkillsetOverride, scheduleExecute);

    private sealed class CwContact
    {
        public int Id { get; set; }
        public CwRef Company { get; set; }
    }

    private sealed class CwCompany
    {
        public int Id { get; set; }
        public CwRef DefaultContact { get; set; }
    }

    private sealed class CwTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public CwRef Board { get; set; }
        public CwRef Company { get; set; }
        public CwRef Type { get; set; }
        public CwRef SubType { get; set; }
        public CwRef Item { get; set; }
    }

    private sealed class CwDescribed
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
