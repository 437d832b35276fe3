using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ManageEngine.Mapping;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ManageEngine;

/// <summary>
/// The work of SCHEDULE_TASK_SERVICE_DESK_CONNECT_WISE_SYNC: for each organization of the schedule's space whose general
/// settings turn the ManageEngine ServiceDesk Plus sync on, the requests of its ServiceDesk Plus portal that are assigned to
/// the sync technician become tickets of its ConnectWise company on the settings' board (ManageEngineSdpConnectWiseTicket
/// pairs them); their priority, urgency (ConnectWise's severity) and status go to the ticket through the organization's
/// ManageEngine-to-ConnectWise (or two-way) mappings, the ticket's status back through the ConnectWise-to-ManageEngine ones,
/// and each side's new notes are copied to the other (ManageEngineSdpConnectWiseTicketNote pairs them). A request no longer
/// assigned to the technician closes its ticket with the settings' auto-close status; a closed ticket or request ends the
/// pair. An organization that fails is a warning; its lines go to its ServiceDesk Plus notification address
/// (ServiceDeskConnectWiseSyncTaskLetterCustomerLevel) and all of them to EMAIL_ADDRESS_TO_NOTIFY, else the notification
/// groups (ServiceDeskConnectWiseSyncTaskLetter).
/// </summary>
public class ServiceDeskConnectWiseSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SERVICE_DESK_CONNECT_WISE_SYNC";
    private static readonly string[] ClosedStatuses = ["Closed", "Resolved", "Canceled", "Cancelled"];

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IOrganizationController _orgs;
    private readonly IManageEngineSdpController _sdp;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;

    public ServiceDeskConnectWiseSyncTask(EnterpriseServerContext db, ITaskManager tasks, IOrganizationController orgs, IManageEngineSdpController sdp,
        IUserController users, ISystemController system, SecurityContext security)
    {
        _db = db;
        _tasks = tasks;
        _orgs = orgs;
        _sdp = sdp;
        _users = users;
        _system = system;
        _security = security;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var all = new List<string>();
        foreach (var org in _orgs.GetOrganizations(schedule.PackageId, true).OrderBy(o => o.Name))
        {
            cancellation.ThrowIfCancellationRequested();
            var settings = _orgs.GetOrganizationGeneralSettings(org.Id);
            if (settings == null || !settings.ManageEngineSdpSyncEnabled)
                continue;
            var lines = new List<string>();
            try
            {
                lines.AddRange(await Sync(org.Id, settings, cancellation));
            }
            catch (Exception ex) when (ex is HttpRequestException or InvalidOperationException or JsonException or TaskCanceledException && !cancellation.IsCancellationRequested)
            {
                lines.Add($"not synced: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The service desk of {org.Name} was not synced: {ex.Message}", $"ORGANIZATION_ITEM_ID={org.Id}");
            }
            lines = lines.Select(l => $"{org.Name}: {l}").ToList();
            lines.ForEach(_tasks.Write);
            all.AddRange(lines);
            if (!string.IsNullOrWhiteSpace(settings.ManageEngineSdpEmailAddressToNotify))
                Letter(schedule, settings.ManageEngineSdpEmailAddressToNotify, "ServiceDeskConnectWiseSyncTaskLetterCustomerLevel", lines);
        }
        if (all.Count == 0)
            all.Add("No organization of the space has the ManageEngine ServiceDesk Plus sync on.");
        Letter(schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "ServiceDeskConnectWiseSyncTaskLetter", all);
    }

    /// <summary>One organization's requests and tickets synced; a line for each change.</summary>
    private async Task<List<string>> Sync(int itemId, OrganizationGeneralSettings settings, CancellationToken cancellation)
    {
        var technician = settings.ManageEngineSdpSyncTechnicianEmailId?.Trim();
        if (string.IsNullOrEmpty(technician) || settings.ManageEngineSdpSyncConnectWiseCompanyId is not > 0 || string.IsNullOrWhiteSpace(settings.ManageEngineSdpSyncConnectWiseBoardName))
            throw new InvalidOperationException("its general settings name no sync technician, ConnectWise company or board");
        var token = _sdp.AccessToken(settings) ?? throw new InvalidOperationException("ManageEngine gave no access token for its OAuth client and refresh token");
        var cw = ConnectWiseApi.Open(_db);
        using var sdp = new HttpClient { BaseAddress = new Uri(_sdp.ApiAddress(settings)), Timeout = TimeSpan.FromSeconds(60) };
        sdp.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Zoho-oauthtoken", token);
        sdp.DefaultRequestHeaders.Accept.ParseAdd("application/vnd.manageengine.sdp.v3+json");
        var maps = _db.ManageEngineSdpConnectWiseMapping.AsNoTracking().Where(m => m.ItemId == itemId).ToList();
        var lines = new List<string>();

        var requests = new List<JsonNode>();
        for (var start = 1; ; start += 100)
        {
            var page = await Sdp(sdp, HttpMethod.Get, "requests", new JsonObject
            {
                ["list_info"] = new JsonObject
                {
                    ["row_count"] = 100, ["start_index"] = start,
                    ["fields_required"] = new JsonArray("subject", "description", "status", "priority", "urgency", "technician", "last_updated_time"),
                    ["search_criteria"] = new JsonArray(new JsonObject { ["field"] = "technician.email_id", ["condition"] = "is", ["value"] = technician }),
                },
            }, cancellation);
            requests.AddRange(page["requests"]?.AsArray().Where(r => r != null).Select(r => r!) ?? []);
            if (page["list_info"]?["has_more_rows"]?.GetValue<bool>() != true)
                break;
        }

        var pairs = _db.ManageEngineSdpConnectWiseTicket.Include(t => t.ManageEngineSdpConnectWiseTicketNote).Where(t => t.ItemId == itemId).ToList();
        foreach (var request in requests)
        {
            var id = long.Parse(request["id"]!.ToString());
            var subject = request["subject"]?.ToString() ?? "";
            var status = Name(request, "status");
            var updated = DateTimeOffset.FromUnixTimeMilliseconds(long.TryParse(request["last_updated_time"]?["value"]?.ToString(), out var ms) ? ms : 0).UtcDateTime;
            var pair = pairs.FirstOrDefault(p => p.RequestId == id);
            if (pair == null)
            {
                var ticket = await cw.Post<CwTicket>("service/tickets", new
                {
                    summary = Cut($"SDP #{id}: {subject}", 100), initialDescription = request["description"]?.ToString() ?? subject,
                    board = new { name = settings.ManageEngineSdpSyncConnectWiseBoardName }, company = new { id = settings.ManageEngineSdpSyncConnectWiseCompanyId },
                    priority = Ref(Map(maps, ManageEngineSdpMappingFieldType.Priority, Name(request, "priority"), true)),
                    severity = Map(maps, ManageEngineSdpMappingFieldType.Severity, Name(request, "urgency"), true),
                    status = Ref(Map(maps, ManageEngineSdpMappingFieldType.Status, status, true)),
                });
                pair = new ManageEngineSdpConnectWiseTicketEntity
                {
                    RequestId = id, TicketId = ticket!.Id, ItemId = itemId, MostRecentUpdateDateUtc = updated, CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow,
                };
                _db.ManageEngineSdpConnectWiseTicket.Add(pair);
                pairs.Add(pair);
                lines.Add($"request {id} ({subject}) became ticket {ticket.Id}.");
            }
            else if (pair.IsTicketClosed)
                continue;
            else if (updated > pair.MostRecentUpdateDateUtc)
            {
                var changes = new List<(string Path, object Value)>();
                if (Map(maps, ManageEngineSdpMappingFieldType.Status, status, true) is { } cwStatus)
                    changes.Add(("status/name", cwStatus));
                if (Map(maps, ManageEngineSdpMappingFieldType.Priority, Name(request, "priority"), true) is { } cwPriority)
                    changes.Add(("priority/name", cwPriority));
                if (Map(maps, ManageEngineSdpMappingFieldType.Severity, Name(request, "urgency"), true) is { } severity)
                    changes.Add(("severity", severity));
                if (changes.Count > 0)
                {
                    await cw.Patch<CwTicket>($"service/tickets/{pair.TicketId}", changes.ToArray());
                    lines.Add($"request {id}: ticket {pair.TicketId} given {string.Join(", ", changes.Select(c => $"{c.Path.Split('/')[0]} {c.Value}"))}.");
                }
                pair.MostRecentUpdateDateUtc = updated;
            }
            lines.AddRange(await Notes(sdp, cw, pair, cancellation));
            var current = await cw.Get<CwTicket>($"service/tickets/{pair.TicketId}");
            if (Map(maps, ManageEngineSdpMappingFieldType.Status, current?.Status?.Name, false) is { } sdpStatus && !string.Equals(sdpStatus, status, StringComparison.OrdinalIgnoreCase))
            {
                await Sdp(sdp, HttpMethod.Put, $"requests/{id}", new JsonObject { ["request"] = new JsonObject { ["status"] = new JsonObject { ["name"] = sdpStatus } } }, cancellation);
                lines.Add($"ticket {pair.TicketId}: request {id} given status {sdpStatus}.");
                status = sdpStatus;
            }
            if (current?.ClosedFlag == true || ClosedStatuses.Contains(status, StringComparer.OrdinalIgnoreCase))
            {
                pair.IsTicketClosed = true;
                lines.Add($"request {id} and ticket {pair.TicketId} are closed: no longer synced.");
            }
            pair.UpdatedDate = DateTime.UtcNow;
            await _db.SaveChangesAsync(cancellation);
        }

        var assigned = requests.Select(r => r["id"]!.ToString()).ToHashSet();
        var closeStatus = settings.ManageEngineSdpSyncCwUnassignedRequestAutoCloseStatusName?.Trim();
        foreach (var pair in pairs.Where(p => !p.IsTicketClosed && !assigned.Contains(p.RequestId.ToString())))
        {
            var changes = new List<(string Path, object Value)> { ("closedFlag", true) };
            if (!string.IsNullOrEmpty(closeStatus))
                changes.Insert(0, ("status/name", closeStatus));
            await cw.Patch<CwTicket>($"service/tickets/{pair.TicketId}", changes.ToArray());
            (pair.IsTicketClosed, pair.UpdatedDate) = (true, DateTime.UtcNow);
            lines.Add($"request {pair.RequestId} is no longer assigned to {technician}: ticket {pair.TicketId} closed{(string.IsNullOrEmpty(closeStatus) ? "" : " as " + closeStatus)}.");
        }
        await _db.SaveChangesAsync(cancellation);
        if (lines.Count == 0)
            lines.Add($"{requests.Count} requests assigned to {technician}, nothing changed.");
        return lines;
    }

    /// <summary>The notes that one side has and the other lacks copied across, each pair kept.</summary>
    private async Task<List<string>> Notes(HttpClient sdp, ConnectWiseApi cw, ManageEngineSdpConnectWiseTicketEntity pair, CancellationToken cancellation)
    {
        var lines = new List<string>();
        var known = pair.ManageEngineSdpConnectWiseTicketNote;
        var requestNotes = (await Sdp(sdp, HttpMethod.Get, $"requests/{pair.RequestId}/notes", null, cancellation))["notes"]?.AsArray() ?? [];
        foreach (var note in requestNotes.Where(n => n != null && !known.Any(k => k.RequestNoteId.ToString() == n["id"]?.ToString())))
        {
            var text = note!["description"]?.ToString() ?? "";
            var copy = await cw.Post<CwNote>($"service/tickets/{pair.TicketId}/notes", new { text, detailDescriptionFlag = true });
            known.Add(new ManageEngineSdpConnectWiseTicketNoteEntity { RequestNoteId = long.Parse(note["id"]!.ToString()), TicketNoteId = copy!.Id, MostRecentUpdateDateUtc = DateTime.UtcNow });
            lines.Add($"request {pair.RequestId}: note copied to ticket {pair.TicketId}.");
        }
        foreach (var note in (await cw.All<CwNote>($"service/tickets/{pair.TicketId}/notes")).Where(n => !known.Any(k => k.TicketNoteId == n.Id)))
        {
            var copy = await Sdp(sdp, HttpMethod.Post, $"requests/{pair.RequestId}/notes",
                new JsonObject { ["note"] = new JsonObject { ["description"] = note.Text ?? "", ["show_to_requester"] = false } }, cancellation);
            known.Add(new ManageEngineSdpConnectWiseTicketNoteEntity { TicketNoteId = note.Id, RequestNoteId = long.Parse(copy["note"]!["id"]!.ToString()), MostRecentUpdateDateUtc = DateTime.UtcNow });
            lines.Add($"ticket {pair.TicketId}: note copied to request {pair.RequestId}.");
        }
        return lines;
    }

    /// <summary>The value of a field mapped the way the sync goes (ManageEngine to ConnectWise or back); null when no mapping names it.</summary>
    private static string? Map(List<ManageEngineSdpConnectWiseMappingEntity> maps, ManageEngineSdpMappingFieldType field, string? value, bool toConnectWise)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;
        var one = toConnectWise ? ManageEngineSdpMappingType.ManageEngineSdpToConnectWise : ManageEngineSdpMappingType.ConnectWiseToManageEngineSdp;
        var rows = maps.Where(m => m.FieldType == (short)field).ToList();
        return rows.FirstOrDefault(m => m.MappingType == (short)one && string.Equals(m.FromValue, value, StringComparison.OrdinalIgnoreCase))?.ToValue
            ?? rows.Where(m => m.MappingType == (short)ManageEngineSdpMappingType.BiDirectional)
                .Select(m => toConnectWise ? (From: m.FromValue, To: m.ToValue) : (From: m.ToValue, To: m.FromValue))
                .FirstOrDefault(m => string.Equals(m.From, value, StringComparison.OrdinalIgnoreCase)).To;
    }

    private static string? Name(JsonNode request, string field) => request[field] is JsonObject o ? o["name"]?.ToString() : request[field]?.ToString();

    private static object? Ref(string? name) => name == null ? null : new { name };

    private static string Cut(string text, int length) => text.Length > length ? text[..length] : text;

    /// <summary>A ServiceDesk Plus v3 call: its input_data in the query (GET) or the form, its answer's JSON; a refusal throws.</summary>
    private static async Task<JsonNode> Sdp(HttpClient http, HttpMethod method, string path, JsonObject? input, CancellationToken cancellation)
    {
        var data = input?.ToJsonString();
        using var request = method == HttpMethod.Get
            ? new HttpRequestMessage(method, data == null ? path : $"{path}?input_data={Uri.EscapeDataString(data)}")
            : new HttpRequestMessage(method, path) { Content = new FormUrlEncodedContent([new("input_data", data ?? "{}")]) };
        using var response = await http.SendAsync(request, cancellation);
        var text = await response.Content.ReadAsStringAsync(cancellation);
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"ServiceDesk Plus answered {(int)response.StatusCode} to {method} {path}: {text}");
        return JsonNode.Parse(text) ?? new JsonObject();
    }

    private void Letter(ScheduleInfo schedule, string addresses, string template, List<string> lines)
    {
        var report = "<p>" + string.Join("<br/>", lines.Select(WebUtility.HtmlEncode)) + "</p>";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, addresses, template, "ServiceDesk Plus and ConnectWise sync", report);
    }
}
