using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

/// <summary>
/// Maps ConnectWise service ticket domain objects into the lean UI DTOs
/// the React app consumes.
///
/// CW vocabulary (Status.Name, Priority.Name, Board.Name, …) doesn't map
/// directly to the UI's TicketStatusUi/TicketPriorityUi enums — some
/// statuses are tenant-custom and priorities arrive as free-text strings
/// ("1 - Critical"). Keeping the mapping here keeps the controller thin
/// and the CW-shape knowledge in one place.
/// </summary>
internal static class ConnectWiseTicketsHelper
{
    /// <summary>
    /// Projects a CW ticket into the lean list/detail summary shape.
    /// Returns <c>null</c> when the input is null so list endpoints can
    /// drop deleted/missing tickets without NRE-wrapping each call.
    /// </summary>
    public static TicketUi? MapTicket(ConnectWiseApiTicket cw, TicketStatusBuckets buckets)
    {
        if (cw == null) return null;

        // DueDate only counts as a fallback when its year is past 1900, which screens out
        // placeholder dates; with no usable date the value stays default.
        var updated = cw.LastUpdated ?? cw.DateEntered ?? (cw.DueDate.Year > 1900 ? cw.DueDate : default);

        return new TicketUi
        {
            Id = cw.Id,
            Summary = cw.Summary ?? string.Empty,
            Description = cw.InitialDescription ?? string.Empty,
            Status = MapStatus(cw.Status?.Name, cw.IsClosed, buckets),
            Priority = MapPriority(cw.PriorityName),
            Board = cw.Board?.Name ?? string.Empty,
            Type = cw.Type?.Name ?? string.Empty,
            Subtype = cw.SubType?.Name ?? string.Empty,
            Contact = cw.ContactEmailAddress ?? string.Empty,
            AssignedTo = BuildAssignee(cw.Resources),
            CreatedAt = cw.DateEntered ?? updated,
            UpdatedAt = updated
        };
    }

    /// <summary>
    /// Takes the first non-blank resource as the assignee and derives
    /// initials from its first and last words.
    /// </summary>
    private static AssigneeUi? BuildAssignee(List<string>? resources)
    {
        // Blank and whitespace-only entries are skipped, so a list holding only blanks yields no
        // assignee.
        var name = resources?.FirstOrDefault(r => !string.IsNullOrWhiteSpace(r));
        if (string.IsNullOrEmpty(name)) return null;

        var parts = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // "Jane van Doe" gives "JD" from the first and last words; a one-word name gives its first
        // letter only.
        var initials = parts.Length >= 2
            ? $"{parts[0][0]}{parts[parts.Length - 1][0]}"
            : name.Substring(0, 1);

        return new AssigneeUi
        {
            Name = name,
            Initials = initials.ToUpperInvariant()
        };
    }

    /// <summary>
    /// Picks the initial inbound note (CW's "Discussion" note added at
    /// ticket creation) as the ticket-opened event; it also fills the
    /// description block on the detail page when that is empty. Later notes go in Activity.
    /// </summary>
    public static TicketUi? MapDetail(ConnectWiseApiCustomerTicket bundle, TicketStatusBuckets buckets)
    {
        if (bundle?.Ticket == null) return null;

        var mapped = MapTicket(bundle.Ticket, buckets);
        if (mapped == null) return null;

        // The earliest non-blank discussion note is treated as the opener; with equal DateCreated
        // values OrderBy is stable and keeps list order.
        var discussionNote = bundle.Notes?
            .Where(n => n != null && n.MarkAsDiscussion && !string.IsNullOrWhiteSpace(n.Text))
            .OrderBy(n => n.DateCreated)
            .FirstOrDefault();

        // If the list projection left the blurb empty, the earliest discussion note
        // is the same body CW shows as the ticket opener.
        if (string.IsNullOrWhiteSpace(mapped.Description))
        {
            mapped.Description = discussionNote?.Text ?? string.Empty;
        }

        if (bundle.Notes != null)
        {
            // Notes keep their incoming order here, and a null entry maps to a null activity item.
            foreach (var note in bundle.Notes)
            {
                // Identity is compared rather than value, so only that single note becomes the
                // opened event even if another note has the same text and date.
                mapped.Activity.Add(ReferenceEquals(note, discussionNote)
                    ? MapTicketOpenedEvent(note)
                    : MapNote(note));
            }
        }

        mapped.Escalated = bundle.IsEscalated;
        mapped.Schedule = MapSchedule(bundle.Schedules);

        return mapped;
    }

    /// <summary>
    /// Picks one schedule row for the detail page: the soonest appointment starting
    /// no earlier than an hour ago, else the latest dated row, else the first row.
    /// A row without a start date yields an empty date and times.
    /// </summary>
    private static TicketScheduleUi? MapSchedule(List<ConnectWiseScheduleEntry>? schedules)
    {
        if (schedules == null || schedules.Count == 0) return null;

        // Rows starting within the last hour still count as upcoming, so an appointment that has
        // just begun stays selected over later ones.
        var best = schedules
            .Where(s => HasRealDate(s.DateStart) && s.DateStart!.Value > DateTimeOffset.UtcNow.AddHours(-1))
            .OrderBy(s => s.DateStart)
            .FirstOrDefault();

        // When nothing is upcoming, the most recent past row wins; if no row has a start date the
        // first row is used and its date and times come out empty.
        best ??= schedules
            .Where(s => HasRealDate(s.DateStart))
            .OrderByDescending(s => s.DateStart)
            .FirstOrDefault()
            ?? schedules[0];

        var start = best.DateStart;
        var end = best.DateEnd;
        var hasFixedStart = HasRealDate(start);

        return new TicketScheduleUi
        {
            Date = hasFixedStart ? DateOnly.FromDateTime(start!.Value.LocalDateTime) : null,
            Start = hasFixedStart ? start!.Value.LocalDateTime.ToString("HH:mm") : string.Empty,
            End = hasFixedStart && HasRealDate(end) ? end!.Value.LocalDateTime.ToString("HH:mm") : string.Empty,
            Tech = best.MemberIdentifier ?? string.Empty,
            Done = best.DoneFlag == true
        };
    }

    private static bool HasRealDate(DateTimeOffset? value)
    {
        return value is not null;
    }

    /// <summary>
    /// Maps a CW ticket note. Resolution notes are kept distinct so the UI
    /// can render them with their own affordance.
    /// </summary>
    public static TicketActivityUi? MapNote(ConnectWiseApiTicketNote note)
    {
        if (note == null) return null;

        // A contact name marks the note as written by the customer; otherwise it is treated as
        // staff.
        var isUser = !string.IsNullOrEmpty(note.ContactName);
        var type = note.MarkAsResolution
            ? ActivityItemTypeUi.Resolution
            : ActivityItemTypeUi.Note;
        // A resolution is always shown as a system entry, whoever wrote it.
        var role = note.MarkAsResolution ? ActivityRoleUi.System :
            isUser ? ActivityRoleUi.Customer : ActivityRoleUi.Technician;

        var author = isUser
            ? note.ContactName!
            : string.IsNullOrEmpty(note.MemberName) ? note.CreatedBy ?? "Unknown" : note.MemberName;

        return new TicketActivityUi
        {
            Id = note.Id,
            Type = type,
            Author = author,
            Role = role,
            When = note.DateCreated,
            Body = note.Text ?? string.Empty
        };
    }

    private static TicketActivityUi? MapTicketOpenedEvent(ConnectWiseApiTicketNote note)
    {
        return new TicketActivityUi
        {
            Id = note.Id,
            Type = ActivityItemTypeUi.TicketOpened,
            Role = ActivityRoleUi.System,
            When = note.DateCreated,
            Body = note.Text ?? string.Empty
        };
    }

    /// <summary>
    /// Closed wins first, then scheduled/waiting/new; everything else falls into
    /// <see cref="TicketStatusUi.InProgress"/> so a tenant whose CW board only
    /// has New/Closed still renders tidily.
    /// </summary>
    public static TicketStatusUi MapStatus(string? cwStatus, bool isClosed, TicketStatusBuckets? buckets)
    {
        buckets ??= TicketStatusBuckets.Empty;

        // A status name in the closed bucket wins before the IsClosed flag, and both beat every
        // other bucket.
        if (buckets.IsClosedName(cwStatus)) return TicketStatusUi.Closed;
        if (isClosed) return TicketStatusUi.Closed;

        if (buckets.IsScheduledName(cwStatus)) return TicketStatusUi.Scheduled;
        if (buckets.IsWaitingName(cwStatus)) return TicketStatusUi.Waiting;
        if (buckets.IsNewName(cwStatus)) return TicketStatusUi.New;

        // The result is discarded; any status not matched above ends up InProgress either way.
        _ = buckets.IsInProgressName(cwStatus);
        return TicketStatusUi.InProgress;
    }

    /// <summary>
    /// CW priority names are free-text in the tenant's settings — most
    /// installs use "1 - Critical", "2 - High", etc., but tenants who've
    /// renamed them leak through as whatever string they typed. We
    /// substring-match against the well-known tokens; anything else falls
    /// back to <see cref="TicketPriorityUi.Medium"/> rather than crashing.
    /// </summary>
    public static TicketPriorityUi MapPriority(string? cwPriority)
    {
        if (string.IsNullOrEmpty(cwPriority)) return TicketPriorityUi.Medium;
        var lower = cwPriority.ToLowerInvariant();
        // Order matters: "critical" or "urgent" is checked before "high" and "low", so "1 -
        // Critical (high impact)" maps to Critical.
        if (lower.Contains("critical") || lower.Contains("urgent") || lower.StartsWith("p1")) return TicketPriorityUi.Critical;
        if (lower.Contains("high") || lower.StartsWith("p2")) return TicketPriorityUi.High;
        // Contains("low") also matches words such as "below" or "follow"; only the priorities
        // listed above are checked before it.
        if (lower.Contains("low") || lower.StartsWith("p4")) return TicketPriorityUi.Low;
        return TicketPriorityUi.Medium;
    }

    public static TicketMetadataUi MapMetadata(ConnectWiseApiCustomerTicketsMetadata? meta)
    {
        if (meta == null) return new TicketMetadataUi();
        return new TicketMetadataUi
        {
            Boards = meta.Boards?.ToArray() ?? Array.Empty<string>(),
            Priorities = meta.Priorities?.ToArray() ?? Array.Empty<string>(),
            Types = meta.Types?.ToArray() ?? Array.Empty<string>()
        };
    }
}
