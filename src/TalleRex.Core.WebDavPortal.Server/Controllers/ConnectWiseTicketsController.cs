/*
 * Serves the portal's ticket pages by reading and changing the signed-in customer's ConnectWise
 * tickets through the proxy, with every call scoped to the company and contact ids read from the
 * user's claims. Most reads go through the memory cache. Lists, upcoming schedules, counts and
 * details are cached per company and contact, while the status taxonomy, metadata and ticket board
 * setting are shared by all users. Tickets are mapped against status buckets built from the
 * taxonomy, and results mapped against empty buckets are not cached. Each write calls the proxy
 * first, then drops the affected cache entries, and all but the upload reload the ticket through
 * FetchDetail so the response shows the change.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Filters;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class ConnectWiseTicketsController : ControllerBase, IConnectWiseTicketsController
{
    /// <summary>
    /// Used only by GetMetadata; the key holds no company or contact, so one metadata entry serves
    /// every user.
    /// </summary>
    private const string MetadataCacheKey = "ConnectWiseTickets:Metadata";
    private readonly IProxyProvider                 _proxies;
    private readonly IDistributedMemoryCache        _cache;
    private readonly ITicketsFeature                _ticketsFeature;
    /// <summary>
    /// Passed to the proxy as the number of upcoming schedule entries to ask for.
    /// </summary>
    private const int UpcomingScheduleTake = 10;
    /// <summary>
    /// Applied by GetTicketsPage whenever the requested page size falls outside 1 to 100.
    /// </summary>
    private const int DefaultPageSize = 25;

    public ConnectWiseTicketsController(
        IProxyProvider proxies,
        IDistributedMemoryCache cache,
        ITicketsFeature ticketsFeature)
    {
        _ticketsFeature = ticketsFeature;
        _proxies = proxies;
        _cache = cache;
    }

    /// <summary>
    /// This action has only the general Authorize check, so it can be called by users with no
    /// ConnectWise link and reports whether the ticket pages should be shown.
    /// </summary>
    [HttpPost]
    public async Task<bool> GetTicketsEnabled()
    {
        // The feature switch is checked first; when it is off, the claims are never read.
        bool enabled = await _ticketsFeature.IsEnabledAsync();
        if (!enabled)
        {
            return false;
        }
        string? companyIdText = User.FindFirst("CwCompanyId")?.Value;
        string? contactText = User.FindFirst("CwContactId")?.Value;
        // Both claims must parse as integers greater than zero. For example, CwCompanyId "0" or a
        // missing CwContactId gives false.
        bool hasCwLink = int.TryParse(companyIdText, out int cid) && cid > 0
                      && int.TryParse(contactText, out int cont) && cont > 0;
        return hasCwLink;
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi[]> GetTickets()
    {
        (int companyId, string _, int contactId, string _) = CwClaims();

        // This key has no counts generation in it, so InvalidateList and InvalidateDetail must
        // remove it by this exact text.
        string key = $"ConnectWiseTickets:List:{companyId}:{contactId}";
        if (_cache.TryGetValue<TicketUi[]>(key, out TicketUi[]? cached) && cached is not null)
        {
            return cached;
        }

        ConnectWiseApiTicket[] raw = await _proxies.ConnectWise.GetCustomerTicketsAsync(companyId, contactId);
        TicketStatusBuckets buckets = await GetBucketsAsync();
        // A null reply from the proxy becomes an empty array, and tickets that MapTicket returns
        // as null are dropped.
        TicketUi[] tickets = raw?
            .Select(t => ConnectWiseTicketsHelper.MapTicket(t, buckets))
            .Where(t => t is not null)
            .ToArray() ?? Array.Empty<TicketUi>();

        // The list is cached only when real buckets were available; a list mapped against empty
        // buckets is returned but the next request maps it again.
        if (buckets != TicketStatusBuckets.Empty)
            _cache.Set(key, tickets, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = ListTtl, Size = 1 });
        return tickets;
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<PagedTicketsUi> GetTicketsPage(string filter, string search, int page, int pageSize)
    {
        (int companyId, string _, int contactId, string _) = CwClaims();

        // Out-of-range paging is corrected rather than rejected. For example, page 0 becomes 1,
        // and page size 0 or 150 becomes 25 while 100 is kept.
        if (page < 1) page = 1;
        if (pageSize < 1 || pageSize > 100) pageSize = DefaultPageSize;

        // The bucket name is normalised before it reaches the proxy, and the search is trimmed, so
        // " New " and "new" ask for the same page.
        string bucket  = NormalizeBucket(filter);
        string trimmed = (search ?? string.Empty).Trim();

        // One page of the list plus the buckets.
        ConnectWiseApiTicketsPage raw = await _proxies.ConnectWise.GetCustomerTicketsPagedAsync(
            companyId, contactId, bucket, trimmed, page, pageSize);
        TicketStatusBuckets buckets = await GetBucketsAsync();

        // Unlike GetTickets, a page is never cached. Each call goes to the proxy, and Total falls
        // back to 0 when the reply is null.
        return new PagedTicketsUi
        {
            Items = raw?.Items?
                        .Select(t => ConnectWiseTicketsHelper.MapTicket(t, buckets))
                        .Where(t => t is not null)
                        .ToArray() ?? Array.Empty<TicketUi>(),
            Total = raw?.Total ?? 0,
            Page = page,
            PageSize = pageSize,
        };
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketCountsUi> GetTicketCounts(string search)
    {
        (int companyId, string _, int contactId, string _) = CwClaims();

        // Keyed on the normalised search: the empty ( unfiltered ) counts and each
        // filtered one are cached separately.
        string trimmedSearch = (search ?? string.Empty).Trim();

        // The key includes the counts generation, so after InvalidateCounts bumps it this lookup
        // misses even though older entries still sit in the cache until CountsTtl ends.
        string countsKey = CountsCacheKey(companyId, contactId, trimmedSearch);
        if (_cache.TryGetValue<TicketCountsUi>(countsKey, out TicketCountsUi? counts) &&
            counts is not null)
        {
            return counts;
        }

        // One count per bucket, all of them in flight at once.
        Task<int> newTask = Count("new");
        Task<int> inProgressTask = Count("inprogress");
        Task<int> criticalTask = Count("critical");
        Task<int> scheduledTask = Count("scheduled");
        Task<int> waitingTask = Count("waiting");
        Task<int> closedTask = Count("closed");

        // If any count fails, WhenAll throws and nothing is cached; the awaits that follow only
        // read results of tasks that have already finished.
        await Task.WhenAll(newTask, inProgressTask, criticalTask, scheduledTask, waitingTask, closedTask);

        int newCount = await newTask;
        int inProgressCount = await inProgressTask;
        int scheduledCount = await scheduledTask;
        int waitingCount = await waitingTask;

        // Open is the sum of new, in progress, scheduled and waiting; critical and closed are left
        // out. For example, 2 + 3 + 1 + 4 gives Open 10 whatever Critical and Closed hold.
        TicketCountsUi result = new()
        {
            New        = newCount,
            InProgress = inProgressCount,
            Scheduled  = scheduledCount,
            Waiting    = waitingCount,
            Closed     = await closedTask,
            Critical   = await criticalTask,
            Open       = newCount + inProgressCount + scheduledCount + waitingCount,
        };

        _cache.Set(countsKey, result, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = CountsTtl, Size = 1 });
        return result;

        // The local function captures trimmedSearch, so every bucket count uses the same
        // normalised search as the cache key.
        Task<int> Count(string bucket) =>
            _proxies.ConnectWise.GetCustomerTicketsCountAsync(companyId, contactId, bucket, trimmedSearch);
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<UpcomingScheduleUi[]> GetUpcomingSchedule()
    {
        (int companyId, string _, int contactId, string _) = CwClaims();

        string key = $"ConnectWiseTickets:Upcoming:{companyId}:{contactId}";
        if (_cache.TryGetValue<UpcomingScheduleUi[]>(key, out UpcomingScheduleUi[]? cached) && cached is not null)
        {
            return cached;
        }

        ConnectWiseApiUpcomingSchedule[] raw = await _proxies.ConnectWise.GetCustomerUpcomingSchedulesAsync(
            companyId,
            contactId,
            UpcomingScheduleTake);

        // Entries without a start date are dropped. Times are converted to the server's local time
        // and formatted as 24-hour "HH:mm", and a missing end time becomes an empty string.
        UpcomingScheduleUi[] schedules = (raw ?? Enumerable.Empty<ConnectWiseApiUpcomingSchedule>())
            .Where(s => s.DateStart.HasValue)
            .Select(s => new UpcomingScheduleUi
            {
                TicketId = s.TicketId,
                Summary = s.Summary ?? "",
                Date = DateOnly.FromDateTime(s.DateStart!.Value.LocalDateTime),
                Start = s.DateStart!.Value.LocalDateTime.ToString("HH:mm"),
                End = s.DateEnd?.LocalDateTime.ToString("HH:mm") ?? "",
                Tech = s.MemberIdentifier ?? "",
            })
            .ToArray();

        // An empty schedule is cached too, so a contact with no appointments is not asked again
        // until ListTtl runs out or a write removes the entry.
        _cache.Set(key, schedules, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = ListTtl, Size = 1 });
        return schedules;
    }

    /// <summary>
    /// Reads the board that new tickets are filed on from the WebdavPortalSettings system settings.
    /// </summary>
    private async Task<string> GetConfiguredTicketBoardAsync()
    {
        if (_cache.TryGetValue<string>("ConnectWiseTickets:NewTicketBoard", out string? configured) && configured is not null)
        {
            return configured;
        }

        TalleRex.EnterpriseServer.Base.System.SystemSettings? settings = await _proxies.System.GetSystemSettingsAsync("WebdavPortalSettings");
        // A missing settings object or key yields an empty string, and that empty value is cached
        // for MetadataTtl like a real one.
        string value = settings?["WebdavCwTicketBoard"] ?? string.Empty;

        _cache.Set("ConnectWiseTickets:NewTicketBoard", value, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = MetadataTtl, Size = 1 });
        return value;
    }

    /// <summary>
    /// Only the raw taxonomy is cached; a new TicketStatusBuckets is built from it on each call.
    /// </summary>
    private async Task<TicketStatusBuckets> GetBucketsAsync()
    {
        if (_cache.TryGetValue<ConnectWiseApiCustomerTicketTaxonomy>("ConnectWiseTickets:Taxonomy", out ConnectWiseApiCustomerTicketTaxonomy? taxonomy) && taxonomy is not null)
        {
            return new TicketStatusBuckets(taxonomy);
        }

        ConnectWiseApiCustomerTicketTaxonomy? fresh;
        try
        {
            fresh = await _proxies.ConnectWise.GetCustomerTicketTaxonomyAsync();
        }
        catch (Exception ex)
        {
            // A failed taxonomy lookup is logged and not cached, so the next request tries again.
            // Tickets are still mapped, against empty buckets, and what is mapped so is not cached.
            TalleRex.Base.Log.Log.WriteError("The ticket taxonomy lookup failed.", ex);
            return TicketStatusBuckets.Empty;
        }

        // A null taxonomy is not cached either, so the lookup is retried on the next request.
        if (fresh is null)
        {
            return TicketStatusBuckets.Empty;
        }

        _cache.Set("ConnectWiseTickets:Taxonomy", fresh, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = MetadataTtl, Size = 1 });
        return new TicketStatusBuckets(fresh);
    }

    // Anything not recognised falls through to inprogress.
    private static string NormalizeBucket(string filter) => (filter ?? string.Empty).Trim().ToLowerInvariant() switch
    {
        "all" => "all",
        "new" => "new",
        "critical" => "critical",
        "scheduled" => "scheduled",
        "waiting" => "waiting",
        "closed" => "closed",
        _ => "inprogress",
    };

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi> GetTicket(int id)
    {
        // Non-positive ids are rejected before any claim is read or any cache lookup is made.
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        // This key must match the one FetchDetail writes and InvalidateDetail removes, or detail
        // entries would not be reused or dropped.
        string key = $"ConnectWiseTickets:Detail:{companyId}:{contactId}:{id}";
        if (_cache.TryGetValue<TicketUi>(key, out TicketUi? cached) && cached is not null)
        {
            return cached;
        }

        ConnectWiseApiCustomerTicket raw = await _proxies.ConnectWise.GetCustomerTicketAsync(
            id, companyId, contactId, companyIdentifier, email);
        TicketStatusBuckets buckets = await GetBucketsAsync();
        TicketUi result = ConnectWiseTicketsHelper.MapDetail(raw, buckets);

        if (buckets != TicketStatusBuckets.Empty)
            _cache.Set(key, result, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = DetailTtl, Size = 1 });
        return result;
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketMetadataUi> GetMetadata()
    {
        // The metadata is mapped once and then shared across users until MetadataTtl expires;
        // nothing here invalidates it early.
        if (_cache.TryGetValue<TicketMetadataUi>(MetadataCacheKey, out TicketMetadataUi? cached) && cached is not null)
        {
            return cached;
        }

        ConnectWiseApiCustomerTicketsMetadata raw = await _proxies.ConnectWise.GetCustomerTicketsMetadataAsync();
        TicketMetadataUi result = ConnectWiseTicketsHelper.MapMetadata(raw);

        _cache.Set(MetadataCacheKey, result, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = MetadataTtl, Size = 1 });
        return result;
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi> CreateTicket(CreateTicketRequestUi request)
    {
        if (request is null) throw new ArgumentNullException(nameof(request));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();
        // The board name may come from the cache and can be an empty string when the setting is
        // not configured.
        string boardName = await GetConfiguredTicketBoardAsync();

        int ticketId = await _proxies.ConnectWise.CreateCustomerTicketAsync(
            companyId,
            contactId,
            companyIdentifier,
            email,
            request.Summary ?? string.Empty,
            request.Description ?? string.Empty,
            boardName,
            MapPriority(request.Priority));

        // Only the list-level entries are dropped, because a new id has no detail entry yet;
        // FetchDetail then loads and caches the new ticket.
        InvalidateList(companyId, contactId);
        return await FetchDetail(ticketId, companyId, companyIdentifier, contactId, email);
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi> AddComment(int id, AddCommentRequestUi request)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        if (request is null) throw new ArgumentNullException(nameof(request));
        // A body of only whitespace is rejected before the proxy is called.
        if (string.IsNullOrWhiteSpace(request.Body)) throw new ArgumentException("Body is required.", nameof(request));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        await _proxies.ConnectWise.AddCustomerDiscussionNoteAsync(
            id,
            companyId,
            contactId,
            companyIdentifier,
            email,
            request.Body);

        // FetchDetail never reads the cache, but removing the entry still matters. When the reload
        // maps against empty buckets, it writes nothing, and the old detail would otherwise keep
        // being served.
        InvalidateDetail(companyId, contactId, id);
        return await FetchDetail(id, companyId, companyIdentifier, contactId, email);
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi> CloseTicket(int id)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        await _proxies.ConnectWise.CloseCustomerTicketAsync(id, companyId, contactId, companyIdentifier, email);
        InvalidateDetail(companyId, contactId, id);
        return await FetchDetail(id, companyId, companyIdentifier, contactId, email);
    }

    // Cancels the appointment on the ticket, then closes its booking link.
    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi> RemoveSchedule(int id)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        // The appointment is cleared first. If this throws, the invitation step, the cache drops
        // and the reload are all skipped.
        await _proxies.ConnectWise.ClearCustomerScheduleAsync(id, companyId, contactId, companyIdentifier, email);

        // A failure to close the link is logged and does not undo the cancellation.
        try
        {
            await _proxies.SchedulingInvitations.CloseCustomerInvitationsAsync(id, companyId, contactId, companyIdentifier, email);
        }
        catch (Exception ex)
        {
            TalleRex.Base.Log.Log.WriteError($"Ticket {id}: the appointment was cancelled but its booking link could not be closed.", ex);
        }

        // The upcoming schedule entry is among those removed, so the cancelled appointment leaves
        // the schedule list on its next read.
        InvalidateDetail(companyId, contactId, id);
        return await FetchDetail(id, companyId, companyIdentifier, contactId, email);
    }

    // Url is null when there is no reschedule link.
    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TalleRex.Core.WebDavPortal.Dto.Appointments.RescheduleLinkUi> GetRescheduleLink(int id)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        string? url = await _proxies.SchedulingInvitations.GetCustomerRescheduleLinkAsync(
            id, companyId, contactId, companyIdentifier, email);

        return new TalleRex.Core.WebDavPortal.Dto.Appointments.RescheduleLinkUi
        {
            Url = string.IsNullOrWhiteSpace(url) ? null : url,
        };
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketUi> Escalate(int id, EscalateRequestUi request)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        if (request is null) throw new ArgumentNullException(nameof(request));
        if (string.IsNullOrWhiteSpace(request.Reason)) throw new ArgumentException("Reason is required.", nameof(request));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        await _proxies.ConnectWise.EscalateCustomerTicketAsync(
            id,
            companyId,
            contactId,
            companyIdentifier,
            email,
            request.Reason,
            request.Urgency ?? "business-impact");

        InvalidateDetail(companyId, contactId, id);
        return await FetchDetail(id, companyId, companyIdentifier, contactId, email);
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<TicketAttachmentInfoUi[]> GetAttachments(int id)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        ConnectWiseApiDocumentInfo[]? raw = await _proxies.ConnectWise.GetCustomerTicketDocumentsAsync(
            id,
            companyId,
            contactId,
            companyIdentifier,
            email);

        // Attachment lists are not cached. A null reply gives an empty array, and a missing file
        // name becomes an empty string.
        return raw?.Select(d => new TicketAttachmentInfoUi
        {
            DocId    = d.Id,
            FileName = d.FileName ?? "",
            FileSize = d.Length,
        }).ToArray() ?? Array.Empty<TicketAttachmentInfoUi>();
    }

    [HttpPost]
    [ConnectWiseAuthorize]
    public async Task<int> UploadAttachment(int id, TicketAttachmentRequestUi request)
    {
        if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));
        if (request is null) throw new ArgumentNullException(nameof(request));
        if (string.IsNullOrWhiteSpace(request.Base64Bytes)) throw new ArgumentException("Base64Bytes is required.", nameof(request));

        byte[] bytes;
        try
        {
            // The payload is decoded before the claims are read, so a bad payload is rejected
            // without the proxy being called.
            bytes = Convert.FromBase64String(request.Base64Bytes);
        }
        catch (FormatException ex)
        {
            // A bad payload is written to the audit log as a WebDAV warning before the
            // ArgumentException, which keeps the FormatException as its inner exception, is
            // thrown.
            await _proxies.Auth.WriteAuditLogAsync(
                TalleRex.EnterpriseServer.Base.Tasks.AuditLogSeverity.Warning,
                TalleRex.EnterpriseServer.Base.Tasks.AuditLogSource.WebDAV,
                nameof(UploadAttachment),
                null,
                $"Ticket {id}: invalid base64 payload.");
            throw new ArgumentException("Base64Bytes is not valid base64.", nameof(request), ex);
        }

        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        int docId = await _proxies.ConnectWise.UploadCustomerTicketAttachmentAsync(
            id,
            companyId,
            contactId,
            companyIdentifier,
            email,
            bytes,
            Path.GetFileName(request.FileName ?? "attachment"),
            request.ContentType ?? "application/octet-stream");

        // The detail and list entries are dropped so the next read shows the new attachment.
        // Unlike the other writes, only the new document id is returned, with no reload.
        InvalidateDetail(companyId, contactId, id);
        return docId;
    }

    /// <summary>
    /// This is the only GET action, so the file can be fetched through a plain link. Non-positive
    /// ids give a 400 response without a proxy call.
    /// </summary>
    [HttpGet]
    [ConnectWiseAuthorize]
    public async Task<IActionResult> DownloadAttachment(int id, int docId)
    {
        if (id <= 0 || docId <= 0) return BadRequest();
        (int companyId, string companyIdentifier, int contactId, string email) = CwClaims();

        ConnectWiseApiDocumentDownload result = await _proxies.ConnectWise.DownloadCustomerTicketAttachmentAsync(
            id,
            companyId,
            contactId,
            companyIdentifier,
            email,
            docId);

        // Missing metadata falls back to a generic content type and a name built from the document
        // id. For example, docId 42 gives "attachment-42".
        return File(result.Bytes, result.ContentType ?? "application/octet-stream", result.FileName ?? $"attachment-{docId}");
    }

    /// <summary>
    /// Expects the CwCompanyId, CwCompanyIdentifier and CwContactId claims to be present, and the
    /// two id claims to hold integers; only the email falls back to an empty string.
    /// </summary>
    private (int companyId, string companyIdentifier, int contactId, string email) CwClaims()
        => (int.Parse(User.FindFirst("CwCompanyId").Value),
            User.FindFirst("CwCompanyIdentifier").Value,
            int.Parse(User.FindFirst("CwContactId").Value),
            User.FindFirst(System.Security.Claims.ClaimTypes.Email)?.Value ?? "");

    /// <summary>
    /// Always goes to the proxy, never to the cache, so a write's response shows the ticket as it
    /// is after the change; the result is cached only when real buckets were available.
    /// </summary>
    private async Task<TicketUi> FetchDetail(int id, int companyId, string companyIdentifier, int contactId, string email)
    {
        ConnectWiseApiCustomerTicket raw = await _proxies.ConnectWise.GetCustomerTicketAsync(
            id, companyId, contactId, companyIdentifier, email);
        TicketStatusBuckets buckets = await GetBucketsAsync();
        TicketUi result = ConnectWiseTicketsHelper.MapDetail(raw, buckets);
        if (buckets != TicketStatusBuckets.Empty)
            _cache.Set($"ConnectWiseTickets:Detail:{companyId}:{contactId}:{id}", result,
                new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = DetailTtl, Size = 1 });
        return result;
    }

    /// <summary>
    /// The generation defaults to 0 until the first invalidation. For example, with generation 0
    /// and search "printer", the key ends in ":0:printer", and after one InvalidateCounts it ends
    /// in ":1:printer".
    /// </summary>
    private string CountsCacheKey(int companyId, int contactId, string search)
    {
        int generation = _cache.TryGetValue<int>(CountsGenerationKey(companyId, contactId), out int found) ? found : 0;
        return $"ConnectWiseTickets:Counts:{companyId}:{contactId}:{generation}:{search}";
    }
    private static string CountsGenerationKey(int companyId, int contactId) => $"ConnectWiseTickets:CountsGen:{companyId}:{contactId}";

    private void InvalidateCounts(int companyId, int contactId)
    {
        string generationKey = CountsGenerationKey(companyId, contactId);
        int generation = _cache.TryGetValue<int>(generationKey, out int found) ? found : 0;
        // The generation entry is set with no expiry, so the counter keeps rising across
        // invalidations instead of falling back to 0 and reusing old count keys.
        _cache.Set(generationKey, generation + 1, new MemoryCacheEntryOptions { Size = 1 });
    }

    /// <summary>
    /// Used when a ticket is added. It clears the per-contact list and schedule and moves every
    /// cached count, filtered or not, to a new generation at once.
    /// </summary>
    private void InvalidateList(int companyId, int contactId)
    {
        _cache.Remove($"ConnectWiseTickets:List:{companyId}:{contactId}");
        _cache.Remove($"ConnectWiseTickets:Upcoming:{companyId}:{contactId}");
        InvalidateCounts(companyId, contactId);
    }

    /// <summary>
    /// Used after changes to one ticket. It clears the same entries as InvalidateList plus that
    /// ticket's detail.
    /// </summary>
    private void InvalidateDetail(int companyId, int contactId, int ticketId)
    {
        _cache.Remove($"ConnectWiseTickets:List:{companyId}:{contactId}");
        _cache.Remove($"ConnectWiseTickets:Detail:{companyId}:{contactId}:{ticketId}");
        _cache.Remove($"ConnectWiseTickets:Upcoming:{companyId}:{contactId}");
        InvalidateCounts(companyId, contactId);
    }

    /// <summary>
    /// The portal's Critical level maps to Urgent, and any value not listed, Normal included, maps
    /// to Normal.
    /// </summary>
    private static CustomerTicketPriority MapPriority(TicketPriorityUi p) => p switch
    {
        TicketPriorityUi.Low    => CustomerTicketPriority.Low,
        TicketPriorityUi.High   => CustomerTicketPriority.High,
        TicketPriorityUi.Critical => CustomerTicketPriority.Urgent,
        _                       => CustomerTicketPriority.Normal,
    };

    // Mutations drop the lists explicitly ( see InvalidateList ), so the TTL is only a safety net.
    private static readonly TimeSpan ListTtl = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Detail entries live only five seconds, so a change made outside the portal shows up on a
    /// ticket's detail quickly even without an invalidation.
    /// </summary>
    private static readonly TimeSpan DetailTtl = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Shared by the taxonomy, the metadata and the ticket board setting, so each is read from the
    /// server at most once per fifteen minutes unless it was not cached.
    /// </summary>
    private static readonly TimeSpan MetadataTtl = TimeSpan.FromMinutes(15);
    /// <summary>
    /// Count entries left behind by a generation bump stay in the cache until this time runs out.
    /// </summary>
    private static readonly TimeSpan CountsTtl = TimeSpan.FromSeconds(30);
}
