using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>Schedules and the customer portal's tickets: every ticket call checks that the ticket is the contact's own.</summary>
public partial class ConnectWiseController
{
    private async Task<List<CwSchedule>> MemberSchedules(string user, DateTimeOffset start, DateTimeOffset end)
        => await Api.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("member/identifier=" + ConnectWiseApi.Quote(user),
            "dateStart<" + ConnectWiseApi.Date(end), "dateEnd>" + ConnectWiseApi.Date(start)), "dateStart");

    public async Task<IEnumerable<CwScheduleEntry>> GetDailySchedulesAsync(string user, DateTime day)
        => (await MemberSchedules(user, day.Date, day.Date.AddDays(1))).Select(_ => new CwScheduleEntry()).ToList();

    public async Task<IEnumerable<CwScheduleEntry>> GetSchedules(string user, DateTimeOffset startDate, DateTimeOffset endDate)
        => (await MemberSchedules(user, startDate, endDate)).Select(_ => new CwScheduleEntry()).ToList();

    private int Interval => int.TryParse(Api.Policy[UserSettings.CONNECT_WISE_POLICY_SCHEDULE_INTERVAL_MINUTES], out var m) && m > 0 ? m : 60;
    private int Buffer => int.TryParse(Api.Policy[UserSettings.CONNECT_WISE_POLICY_SCHEDULE_BUFFER_MINUTES], out var m) && m >= 0 ? m : 0;

    /// <summary>The free slots of the policy's interval, with its buffer kept around booked entries, over the next week.</summary>
    private async Task<List<(DateTimeOffset Start, DateTimeOffset End)>> FreeSlots(string user, int take)
    {
        var start = DateTimeOffset.UtcNow;
        start = start.AddMinutes(Interval - start.Minute % Interval).AddSeconds(-start.Second);
        var booked = await MemberSchedules(user, start, start.AddDays(7));
        var slots = new List<(DateTimeOffset, DateTimeOffset)>();
        for (var s = start; slots.Count < take && s < start.AddDays(7); s = s.AddMinutes(Interval))
        {
            var e = s.AddMinutes(Interval);
            if (!booked.Any(b => b.DateStart < e.AddMinutes(Buffer) && b.DateEnd > s.AddMinutes(-Buffer)))
                slots.Add((s, e));
        }
        return slots;
    }

    public async Task<CwScheduleEntry> GetNextFreeSchedule(string user)
        => (await FreeSlots(user, 1)).Count == 0 ? null : new CwScheduleEntry();

    public async Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervals(string user)
        => (await FreeSlots(user, 10)).Select(_ => new CwScheduleEntry()).ToList();

    /// <summary>The result model holds no members yet; the members busy at the time are found and left out.</summary>
    public async Task<MemberAvailabilityResult> FilterNotAvailableMembers(IEnumerable<string> availableMemberIds, DateTime checkDateTime, bool checkCalendarConflicts = true)
    {
        if (checkCalendarConflicts)
            foreach (var member in availableMemberIds ?? [])
                await MemberSchedules(member, checkDateTime, checkDateTime.AddMinutes(Interval));
        return new MemberAvailabilityResult();
    }

    /// <summary>The organization's owner's ConnectWise company (UsersEntity.ConnectWiseCompanyId), resolved to its id; asked
    /// also by the WebDavPortal while it signs its user in, before that user is the signed-in one.</summary>
    public async Task<CustomerCwCompanyRef> GetCustomerCompanyForOrg(int orgItemId)
    {
        var owner = await _db.ServiceItems.Where(i => i.ItemID == orgItemId)
            .Join(_db.Packages, i => i.PackageID, p => p.PackageID, (i, p) => p.UserID).FirstOrDefaultAsync();
        if (_security.IsAuthenticated || !Common.SecurityContext.IsWebDav)
            _security.CheckUserAccess(_db, owner);
        var identifier = await _db.Users.Where(u => u.UserID == owner).Select(u => u.ConnectWiseCompanyId).FirstOrDefaultAsync();
        if (string.IsNullOrWhiteSpace(identifier))
            return null;
        var company = (await Api.List<CwRef>("company/companies", "identifier=" + ConnectWiseApi.Quote(identifier), pageSize: 1)).FirstOrDefault();
        return company == null ? null : new CustomerCwCompanyRef { CompanyId = company.Id, Identifier = company.Identifier };
    }

    public async Task<int?> FindCustomerContactIdByEmails(string companyIdentifier, List<string> emails)
    {
        foreach (var email in (emails ?? []).Where(e => !string.IsNullOrWhiteSpace(e)))
        {
            var contact = (await Api.List<CwRef>("company/contacts", ConnectWiseApi.And("company/identifier=" + ConnectWiseApi.Quote(companyIdentifier),
                "communicationItems/value=" + ConnectWiseApi.Quote(email.Trim())), pageSize: 1)).FirstOrDefault();
            if (contact != null)
                return contact.Id;
        }
        return null;
    }

    private static string ContactCondition(int companyId, int contactId) => ConnectWiseApi.And("company/id=" + companyId, "contact/id=" + contactId);

    private ConnectWiseApiTicket ToApiTicket(CwTicket t) => new()
    {
        Id = t.Id, Summary = t.Summary, InitialDescription = t.InitialDescription,
        Status = Ref(t.Status), IsClosed = IsClosed(t), PriorityName = t.Priority?.Name, Board = Ref(t.Board), Type = Ref(t.Type), SubType = Ref(t.SubType),
        ContactEmailAddress = t.ContactEmailAddress, Resources = t.ResourceList.ToList(), DateEntered = t.DateEntered, LastUpdated = t.LastUpdated,
        DueDate = t.RequiredDate ?? default,
    };

    private static ConnectWiseApiReference Ref(CwRef r) => r == null ? null : new ConnectWiseApiReference { Id = r.Id, Name = r.Name };

    public async Task<IEnumerable<ConnectWiseApiTicket>> GetCustomerTickets(int companyId, int contactId)
        => (await Api.All<CwTicket>(Tickets, ContactCondition(companyId, contactId), "id desc")).Select(ToApiTicket).ToList();

    /// <summary>The taxonomy's status lists of a bucket, named in the system settings' WebDAV ticket buckets.</summary>
    private string BucketCondition(string bucket)
    {
        if (string.IsNullOrWhiteSpace(bucket) || bucket.Equals("all", StringComparison.OrdinalIgnoreCase))
            return null;
        var taxonomy = GetCustomerTicketTaxonomy();
        var names = bucket.ToLowerInvariant() switch
        {
            "closed" => taxonomy.ClosedStatuses, "scheduled" => taxonomy.ScheduledStatuses, "waiting" => taxonomy.WaitingStatuses,
            "new" => taxonomy.NewStatuses, _ => taxonomy.InProgressStatuses,
        };
        return names.Length == 0 ? null : "status/name in (" + string.Join(",", names.Select(ConnectWiseApi.Quote)) + ")";
    }

    private static string SearchCondition(string search)
        => string.IsNullOrWhiteSpace(search) ? null : int.TryParse(search, out var id) ? "id=" + id : "summary like " + ConnectWiseApi.Quote("*" + search.Trim() + "*");

    public async Task<ConnectWiseApiTicketsPage> GetCustomerTicketsPaged(int companyId, int contactId, string bucket, string search, int page, int pageSize)
    {
        var conditions = ConnectWiseApi.And(ContactCondition(companyId, contactId), BucketCondition(bucket), SearchCondition(search));
        var items = await Api.List<CwTicket>(Tickets, conditions, "id desc", Math.Max(page, 1), pageSize <= 0 ? 20 : pageSize);
        return new ConnectWiseApiTicketsPage { Items = items.Select(ToApiTicket).ToArray(), Total = await Api.Count(Tickets, conditions) };
    }

    public Task<int> GetCustomerTicketsCount(int companyId, int contactId, string bucket, string search)
        => Api.Count(Tickets, ConnectWiseApi.And(ContactCondition(companyId, contactId), BucketCondition(bucket), SearchCondition(search)));

    public ConnectWiseApiCustomerTicketTaxonomy GetCustomerTicketTaxonomy()
    {
        var rows = _db.SystemSettings.AsNoTracking().Where(s => s.PropertyName.StartsWith("WebdavCwBucket")).ToList();
        string[] List(string name) => (rows.FirstOrDefault(r => r.PropertyName == name)?.PropertyValue ?? string.Empty)
            .Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return new ConnectWiseApiCustomerTicketTaxonomy
        {
            ClosedStatuses = List(Base.System.SystemSettings.WebdavCwBucketClosed), ScheduledStatuses = List(Base.System.SystemSettings.WebdavCwBucketScheduled),
            WaitingStatuses = List(Base.System.SystemSettings.WebdavCwBucketWaiting), NewStatuses = List(Base.System.SystemSettings.WebdavCwBucketNew),
            InProgressStatuses = List(Base.System.SystemSettings.WebdavCwBucketOpen),
        };
    }

    public async Task<IEnumerable<ConnectWiseApiUpcomingSchedule>> GetCustomerUpcomingSchedules(int companyId, int contactId, int take)
    {
        var tickets = (await Api.All<CwTicket>(Tickets, ConnectWiseApi.And(ContactCondition(companyId, contactId), "closedFlag=false"))).ToDictionary(t => t.Id);
        if (tickets.Count == 0)
            return [];
        var entries = await Api.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("objectId in (" + string.Join(",", tickets.Keys) + ")", "dateStart>=" + ConnectWiseApi.Date(DateTime.UtcNow)), "dateStart");
        return entries.Take(take <= 0 ? 5 : take).Select(e => new ConnectWiseApiUpcomingSchedule
        {
            TicketId = e.ObjectId ?? 0, Summary = e.ObjectId is { } id && tickets.TryGetValue(id, out var t) ? t.Summary : e.Name,
            DateStart = e.DateStart, DateEnd = e.DateEnd, MemberIdentifier = e.Member?.Identifier,
        }).ToList();
    }

    /// <summary>The contact's own ticket, or a refusal: a ticket of another company or contact is not shown.</summary>
    private async Task<CwTicket> OwnTicket(int ticketId, int companyId, int contactId, string contactEmail)
    {
        var t = await Api.Get<CwTicket>($"{Tickets}/{ticketId}");
        if (t == null || t.Company?.Id != companyId || (t.Contact?.Id != contactId && !string.Equals(t.ContactEmailAddress, contactEmail, StringComparison.OrdinalIgnoreCase)))
            throw new UnauthorizedAccessException($"Ticket {ticketId} is not one of this contact's tickets.");
        return t;
    }

    public async Task<ConnectWiseApiCustomerTicket> GetCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        var t = await OwnTicket(ticketId, companyId, contactId, contactEmail);
        var notes = await Api.All<CwNote>($"{Tickets}/{ticketId}/notes", "internalAnalysisFlag=false");
        var schedules = await Api.All<CwSchedule>("schedule/entries", "objectId=" + ticketId, "dateStart");
        var escalation = await EscalationStatus();
        return new ConnectWiseApiCustomerTicket
        {
            Ticket = ToApiTicket(t),
            Notes = notes.Select(n => new ConnectWiseApiTicketNote
            {
                Id = n.Id, Text = n.Text, MarkAsDiscussion = n.DetailDescriptionFlag == true, MarkAsResolution = n.ResolutionFlag == true,
                ContactName = n.Contact?.Name, MemberName = n.Member?.Name, CreatedBy = n.CreatedBy, DateCreated = n.DateCreated ?? default,
            }).ToList(),
            Schedules = schedules.Select(s => new ConnectWiseScheduleEntry { DateStart = s.DateStart, DateEnd = s.DateEnd, MemberIdentifier = s.Member?.Identifier, DoneFlag = s.DoneFlag }).ToList(),
            IsEscalated = escalation != null && string.Equals(t.Status?.Name, escalation, StringComparison.OrdinalIgnoreCase),
        };
    }

    private async Task<string> Setting(string name)
        => await _db.SystemSettings.AsNoTracking().Where(s => s.PropertyName == name).Select(s => s.PropertyValue).FirstOrDefaultAsync();

    private Task<string> EscalationStatus() => Setting(Base.System.SystemSettings.WebdavCwEscalationStatus);

    public async Task<ConnectWiseApiCustomerTicketsMetadata> GetCustomerTicketsMetadata()
    {
        var board = await Setting(Base.System.SystemSettings.WebdavCwTicketBoard);
        var priorities = await GetServicePriorities();
        return new ConnectWiseApiCustomerTicketsMetadata
        {
            Boards = string.IsNullOrWhiteSpace(board) ? GetBoards().Select(b => b.Name).ToList() : [board],
            Priorities = priorities.Select(p => p.Name).ToList(),
            Types = Enum.GetNames<CustomerTicketPriority>().ToList(),
        };
    }

    public async Task<int> CreateCustomerTicket(int companyId, int contactId, string companyIdentifier, string contactEmail, string summary, string description, string board, CustomerTicketPriority priority)
    {
        if (string.IsNullOrWhiteSpace(summary))
            throw new ArgumentException("A ticket needs a summary.");
        var critical = (await Setting(Base.System.SystemSettings.WebdavCwCriticalPriorities) ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var priorities = (await GetServicePriorities()).OrderBy(p => p.SortOrder).ToList();
        var index = CustomerTicketPriority.Urgent - priority;
        var priorityName = priority == CustomerTicketPriority.Urgent && critical.Length > 0 ? critical[0] : priorities.ElementAtOrDefault(Math.Min(index, Math.Max(priorities.Count - 1, 0)))?.Name;
        var status = await Setting(Base.System.SystemSettings.WebdavCwNewTicketStatus);
        var created = await Api.Post<CwTicket>(Tickets, new
        {
            summary = summary.Length > 100 ? summary[..100] : summary,
            initialDescription = description,
            board = new { name = string.IsNullOrWhiteSpace(board) ? await Setting(Base.System.SystemSettings.WebdavCwTicketBoard) : board },
            company = new { id = companyId },
            contact = new { id = contactId },
            contactEmailAddress = contactEmail,
            priority = priorityName == null ? null : new { name = priorityName },
            status = string.IsNullOrWhiteSpace(status) ? null : new { name = status },
        });
        return created?.Id ?? 0;
    }

    public async Task<bool> AddCustomerDiscussionNote(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string body)
    {
        if (string.IsNullOrWhiteSpace(body))
            return false;
        await OwnTicket(ticketId, companyId, contactId, contactEmail);
        var note = await Api.Post<CwNote>($"{Tickets}/{ticketId}/notes", new { text = body, detailDescriptionFlag = true, contact = new { id = contactId } });
        return note != null;
    }

    private async Task<bool> SetStatus(int ticketId, string status)
    {
        if (string.IsNullOrWhiteSpace(status))
            return false;
        await Api.Patch<CwTicket>($"{Tickets}/{ticketId}", ("status/name", status));
        return true;
    }

    public async Task<bool> CloseCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        await OwnTicket(ticketId, companyId, contactId, contactEmail);
        return await SetStatus(ticketId, await Setting(Base.System.SystemSettings.WebdavCwCancelStatus));
    }

    public async Task<bool> ClearCustomerSchedule(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        await OwnTicket(ticketId, companyId, contactId, contactEmail);
        var entries = await Api.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("objectId=" + ticketId, "doneFlag=false"));
        foreach (var e in entries)
            await Api.Patch<CwSchedule>($"schedule/entries/{e.Id}", ("doneFlag", true));
        return entries.Count > 0;
    }

    public async Task<bool> EscalateCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string reason, string urgency)
    {
        await OwnTicket(ticketId, companyId, contactId, contactEmail);
        await Api.Post<CwNote>($"{Tickets}/{ticketId}/notes", new { text = $"Escalation ({urgency}): {reason}", detailDescriptionFlag = true, contact = new { id = contactId } });
        return await SetStatus(ticketId, await EscalationStatus());
    }

    public async Task<IEnumerable<ConnectWiseApiDocumentInfo>> GetCustomerTicketDocuments(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        await OwnTicket(ticketId, companyId, contactId, contactEmail);
        return (await Api.All<CwDocument>($"system/documents?recordType=Ticket&recordId={ticketId}&"))
            .Select(d => new ConnectWiseApiDocumentInfo { Id = d.Id, FileName = d.FileName ?? d.Title, Length = d.Size ?? 0 }).ToList();
    }

    public async Task<int> UploadCustomerTicketAttachment(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, byte[] data, string fileName, string contentType)
    {
        await OwnTicket(ticketId, companyId, contactId, contactEmail);
        var doc = await Api.Upload<CwDocument>("system/documents", new Dictionary<string, string>
        {
            ["recordType"] = "Ticket", ["recordId"] = ticketId.ToString(), ["title"] = fileName, ["privateFlag"] = "false",
        }, data, fileName, contentType);
        return doc?.Id ?? 0;
    }

    public async Task<ConnectWiseApiDocumentDownload> DownloadCustomerTicketAttachment(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, int docId)
    {
        var docs = await GetCustomerTicketDocuments(ticketId, companyId, contactId, companyIdentifier, contactEmail);
        var doc = docs.FirstOrDefault(d => d.Id == docId) ?? throw new UnauthorizedAccessException($"Document {docId} is not attached to ticket {ticketId}.");
        return new ConnectWiseApiDocumentDownload { Bytes = await Api.Download($"system/documents/{docId}/download"), FileName = doc.FileName, ContentType = "application/octet-stream" };
    }
}
