using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.SchedulingInvitations;

/// <summary>
/// The technicians' free slots, the choice of technician and the booking. Free time is read from the member's ConnectWise
/// schedule entries, on a grid of the group's slot size inside the working day, kept the group's buffer away from booked
/// entries, on days whose booked share stays under the group's percentage.
/// </summary>
public partial class SchedulingInvitationsController
{
    /// <summary>
    /// The working day offered to customers, in UTC, Monday to Friday: the members' own ConnectWise work calendars are not
    /// read, so one working day holds for every technician.
    /// </summary>
    private static readonly TimeSpan DayStart = TimeSpan.FromHours(8), DayEnd = TimeSpan.FromHours(17);

    private sealed record SlotRules(int SlotMinutes, int BufferMinutes, int Days, int MaxPerDayPercent, int MinimumSkillScore);

    private sealed class Candidate
    {
        public SchedulingGroupMember Member { get; init; }
        public int OpenTickets { get; init; }
        public float SkillScore { get; init; }
        public float AvailabilityScore { get; init; }
        public float WorkloadScore { get; init; }
        public float TotalScore { get; init; }
        public int FreeSlots { get; init; }
    }

    public async Task<CalendarData> GetInvitationCalendarData(string invitationToken, string technicianId, string ipAddress, string timeZone = null)
    {
        var entity = UsableByToken(invitationToken);
        var (technician, name) = await Technician(entity, technicianId);
        var (slots, _) = await FreeSlots(technician, Rules(GroupOf(entity)), entity.ScheduleId);
        Touch(entity, ipAddress);
        await _db.SaveChangesAsync();
        return new CalendarData
        {
            TechnicianId = technician,
            TechnicianName = name,
            TimeZone = ZoneName(timeZone),
            AvailableSlots = slots.Select(s => new CalendarSlot
            {
                StartTime = s.Start, EndTime = s.End, IsAvailable = true, IsBooked = false,
                TechnicianId = technician, TechnicianName = name, TicketId = entity.TicketId, InvitationId = entity.SchedulingInvitationId,
            }).ToArray(),
        };
    }

    public async Task<SchedulingInvitation> AddOrUpdateCalendarAppointment(BookingRequest bookingRequest, string ipAddress)
    {
        if (bookingRequest == null)
            throw new ArgumentNullException(nameof(bookingRequest));

        SchedulingInvitationsEntity entity;
        if (!string.IsNullOrWhiteSpace(bookingRequest.InvitationToken))
            entity = UsableByToken(bookingRequest.InvitationToken);
        else
        {
            // Without a token only a panel user who reaches the invitation's owner books for the customer.
            entity = await _db.SchedulingInvitations.FirstOrDefaultAsync(i => i.SchedulingInvitationId == (bookingRequest.InvitationId ?? 0))
                ?? throw new UnauthorizedAccessException("An invitation token is required.");
            _security.CheckUserAccess(_db, entity.UserId);
            Usable(entity);
        }
        if (bookingRequest.TicketId is { } ticketId && ticketId != entity.TicketId)
            throw new ArgumentException($"The invitation is not for ticket {ticketId}.");

        var (technician, name) = await Technician(entity, bookingRequest.TechnicianId);
        var start = SelectedUtc(bookingRequest.SelectedTime, bookingRequest.TimeZone);
        var group = GroupOf(entity);
        var (slots, _) = await FreeSlots(technician, Rules(group), entity.ScheduleId);
        var slot = slots.FirstOrDefault(s => Math.Abs((s.Start - start).TotalMinutes) < 1);
        if (slot == default)
            throw new InvalidOperationException("The chosen time is no longer free. Please pick another time.");

        await Book(entity, technician, name, slot.Start, slot.End);
        var phone = string.IsNullOrWhiteSpace(bookingRequest.CustomerPhone) ? bookingRequest.AlternatePhoneNumber : bookingRequest.CustomerPhone;
        if (!string.IsNullOrWhiteSpace(phone))
            entity.AlternatePhoneNumber = Cut(phone.Trim(), 50);
        entity.BookingCount++;
        Touch(entity, ipAddress);
        await _db.SaveChangesAsync();

        await BookingNote(entity, group);
        _taskManager.WriteInfo(TaskSource, "BOOK_APPOINTMENT", entity.TicketId.ToString(),
            $"InvitationId={entity.SchedulingInvitationId}; Member={technician}; Start={slot.Start:u}; Ip={ipAddress}");
        return ToModel(entity);
    }

    public async Task<SchedulingInvitation> AddOrUpdateAppointment(SchedulingInvitation invitation)
    {
        if (invitation == null)
            throw new ArgumentNullException(nameof(invitation));
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to change an appointment.");

        SchedulingInvitationsEntity entity;
        if (invitation.SchedulingInvitationId > 0)
        {
            entity = await _db.SchedulingInvitations.FirstOrDefaultAsync(i => i.SchedulingInvitationId == invitation.SchedulingInvitationId)
                ?? throw new InvalidOperationException($"Invitation {invitation.SchedulingInvitationId} is not found.");
            _security.CheckUserAccess(_db, entity.UserId);
            if (LinkState(entity) == SchedulingInvitationLinkState.Invalid)
                throw new InvalidOperationException($"Invitation {entity.SchedulingInvitationId} is {((SchedulingInvitationStatus)entity.Status).ToString().ToLowerInvariant()}.");
        }
        else
        {
            // A technician's own invitation for a ticket, with the technician it names and no group's choice.
            var member = FirstText(invitation.AssignedTechnicianMemberId, invitation.AssignedTechnicianId, invitation.MemberId)
                ?? throw new ArgumentException("A technician is required.");
            var ticket = await Cw.Get<CwTicket>($"service/tickets/{invitation.TicketId}") ?? throw new InvalidOperationException($"Ticket {invitation.TicketId} is not found.");
            var now = DateTime.UtcNow;
            entity = new SchedulingInvitationsEntity
            {
                UserId = _security.EffectiveUserId, TicketId = ticket.Id, TicketSummary = Cut(ticket.Summary, 256),
                CompanyId = ticket.Company?.Id, ContactId = ticket.Contact?.Id, ContactEmail = Cut(ticket.ContactEmailAddress, 256),
                Token = NewToken(), Status = (int)SchedulingInvitationStatus.Pending,
                AssignedTechnicianMemberId = member, AssignedTechnicianName = await CwMemberName(member),
                ExpiredAt = now.AddDays(DefaultValidDays), CreatedDate = now, LastInteractionTimestamp = now,
            };
            _db.SchedulingInvitations.Add(entity);
        }

        var technician = FirstText(invitation.AssignedTechnicianMemberId, invitation.AssignedTechnicianId, entity.AssignedTechnicianMemberId);
        var name = technician == entity.AssignedTechnicianMemberId ? entity.AssignedTechnicianName : await CwMemberName(technician);
        if (invitation.ScheduledTime is { } time)
        {
            var start = Utc(time);
            if (start <= DateTime.UtcNow)
                throw new ArgumentException("An appointment must be in the future.");
            var minutes = invitation.ScheduleDurationInMinutes ?? entity.ScheduleDurationInMinutes ?? Rules(GroupOf(entity)).SlotMinutes;
            if (minutes <= 0)
                throw new ArgumentException("An appointment needs a duration.");
            await Book(entity, technician, name, start, start.AddMinutes(minutes));
        }
        else
            (entity.AssignedTechnicianMemberId, entity.AssignedTechnicianName) = (technician, name);

        if (invitation.AlternatePhoneNumber != null)
            entity.AlternatePhoneNumber = Cut(invitation.AlternatePhoneNumber.Trim(), 50);
        if (invitation.ExpiredAt is { } expires)
            entity.ExpiredAt = Utc(expires);
        entity.AllowTechnicianChange = invitation.AllowTechnicianChange;
        entity.LastInteractionTimestamp = DateTime.UtcNow;
        await _db.SaveChangesAsync();
        _taskManager.WriteInfo(TaskSource, "UPDATE_APPOINTMENT", entity.TicketId.ToString(),
            $"InvitationId={entity.SchedulingInvitationId}; Member={entity.AssignedTechnicianMemberId}; Start={entity.ScheduledTime:u}");
        return ToModel(entity);
    }

    /// <summary>
    /// The group's members ranked for the ticket, best first: their share of free slots, their open tickets, and, where the
    /// group schedules by skill or the caller asks for it, their level in the skills that the ticket names; the total is
    /// weighted by the member's distribution factor. Members under the group's minimum skill score drop out while others
    /// reach it.
    /// </summary>
    private async Task<List<Candidate>> RankCandidates(SchedulingGroupExt group, SchedulingGroupsEntity groupEntity, CwTicket ticket, bool useSkillsetOverride)
    {
        var rules = Rules(groupEntity);
        var useSkills = group.SkillBasedScheduling || useSkillsetOverride;
        var ticketText = string.Join(" ", new[] { ticket.Summary, ticket.Type?.Name, ticket.SubType?.Name, ticket.Item?.Name, ticket.Board?.Name }
            .Where(t => !string.IsNullOrWhiteSpace(t)));
        var candidates = new List<Candidate>();
        foreach (var member in group.SchedulingGroupMembers.Where(m => !string.IsNullOrWhiteSpace(m.ConnectWiseMemberId))
                     .DistinctBy(m => m.ConnectWiseMemberId.Trim(), StringComparer.OrdinalIgnoreCase))
        {
            var id = member.ConnectWiseMemberId.Trim();
            var open = await Cw.Count("service/tickets", ConnectWiseApi.And("closedFlag=false", "resources like " + ConnectWiseApi.Quote("*" + id + "*")));
            var (slots, grid) = await FreeSlots(id, rules, null);
            var availability = grid == 0 ? 0f : (float)slots.Count / grid;
            var workload = 1f / (1 + open);
            var skill = 0f;
            if (useSkills)
                skill = (await _groups.GetAverageSkillScores([id], 0))
                    .Where(s => ticketText.Contains(s.Key, StringComparison.OrdinalIgnoreCase))
                    .Select(s => (float)(s.Value / (double)SkillLevel.Expert)).DefaultIfEmpty(0f).Max();
            var factor = member.DistributionFactor > 0 ? member.DistributionFactor : 1d;
            var total = (useSkills ? (skill + availability + workload) / 3 : (availability + workload) / 2) * factor;
            candidates.Add(new Candidate
            {
                Member = new SchedulingGroupMember { ConnectWiseMemberId = id, DistributionFactor = member.DistributionFactor },
                OpenTickets = open, SkillScore = Round(skill), AvailabilityScore = Round(availability), WorkloadScore = Round(workload),
                TotalScore = Round((float)total), FreeSlots = slots.Count,
            });
        }
        if (useSkills && rules.MinimumSkillScore > 0 && candidates.Any(c => c.SkillScore * 100 >= rules.MinimumSkillScore))
            candidates = candidates.Where(c => c.SkillScore * 100 >= rules.MinimumSkillScore).ToList();
        return candidates.OrderByDescending(c => c.TotalScore).ThenBy(c => c.OpenTickets).ToList();
    }

    private static float Round(float value) => (float)Math.Round(value, 3);

    /// <summary>
    /// The member's free slots (UTC) from now to the end of the group's window, and how many slots the window's working
    /// days hold. The invitation's own booked entry does not count as busy, so it can be moved.
    /// </summary>
    private async Task<(List<(DateTime Start, DateTime End)> Free, int Grid)> FreeSlots(string member, SlotRules rules, int? ownScheduleId)
    {
        var now = DateTime.UtcNow;
        var end = now.Date.AddDays(rules.Days + 1);
        var booked = (await Cw.All<CwSchedule>("schedule/entries", ConnectWiseApi.And("member/identifier=" + ConnectWiseApi.Quote(member),
                "dateStart<" + ConnectWiseApi.Date(end), "dateEnd>" + ConnectWiseApi.Date(now)), "dateStart"))
            .Where(b => b.DoneFlag != true && b.Id != ownScheduleId && b.DateStart.HasValue)
            .Select(b => (Start: b.DateStart.Value.UtcDateTime, End: (b.DateEnd ?? b.DateStart).Value.UtcDateTime)).ToList();

        var free = new List<(DateTime, DateTime)>();
        var grid = 0;
        var workMinutes = (DayEnd - DayStart).TotalMinutes;
        for (var day = now.Date; day < end && day <= now.Date.AddDays(rules.Days); day = day.AddDays(1))
        {
            if (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
                continue;
            var (open, close) = (DateTime.SpecifyKind(day + DayStart, DateTimeKind.Utc), DateTime.SpecifyKind(day + DayEnd, DateTimeKind.Utc));
            var bookedMinutes = booked.Where(b => b.Start < close && b.End > open)
                .Sum(b => ((b.End < close ? b.End : close) - (b.Start > open ? b.Start : open)).TotalMinutes);
            var dayFull = bookedMinutes * 100 / workMinutes >= rules.MaxPerDayPercent;
            for (var s = open; s.AddMinutes(rules.SlotMinutes) <= close; s = s.AddMinutes(rules.SlotMinutes))
            {
                if (s <= now)
                    continue;
                grid++;
                var e = s.AddMinutes(rules.SlotMinutes);
                if (!dayFull && !booked.Any(b => b.Start < e.AddMinutes(rules.BufferMinutes) && b.End > s.AddMinutes(-rules.BufferMinutes)))
                    free.Add((s, e));
            }
        }
        return (free, grid);
    }

    private static SlotRules Rules(SchedulingGroupsEntity group) => new(
        group?.AppointmentSlotSizeInMinutes is > 0 and var slot ? Math.Max(15, slot) : 60,
        group?.BufferTimeBetweenAppointmentsInMinutes is >= 0 and var buffer ? buffer : 0,
        group?.MaxDaysToSchedule is > 0 and var days ? Math.Min(60, days) : DefaultValidDays,
        group?.MaxAppointmentsPerDayPercent is > 0 and var percent ? Math.Min(100, percent) : 100,
        group?.MinimumSkillMatchScore ?? 0);

    private SchedulingGroupsEntity GroupOf(SchedulingInvitationsEntity entity) => entity.SchedulingGroupId is { } id
        ? _db.SchedulingGroups.AsNoTracking().FirstOrDefault(g => g.SchedulingGroupId == id) : null;

    /// <summary>
    /// The technician the customer books with: the assigned one, or another of the ranked candidates where the invitation
    /// lets the customer change.
    /// </summary>
    private async Task<(string Id, string Name)> Technician(SchedulingInvitationsEntity entity, string requested)
    {
        if (string.IsNullOrWhiteSpace(requested) || string.Equals(requested.Trim(), entity.AssignedTechnicianMemberId, StringComparison.OrdinalIgnoreCase))
            return (entity.AssignedTechnicianMemberId, entity.AssignedTechnicianName);
        if (!entity.AllowTechnicianChange || !CandidateIds(entity.MembersAndScoresJson).Contains(requested.Trim(), StringComparer.OrdinalIgnoreCase))
            throw new InvalidOperationException("This invitation is for another technician.");
        return (requested.Trim(), await CwMemberName(requested.Trim()));
    }

    private static List<string> CandidateIds(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return [];
        try
        {
            using var document = JsonDocument.Parse(json);
            return document.RootElement.EnumerateArray()
                .Select(c => c.TryGetProperty("Member", out var m) && m.ValueKind == JsonValueKind.Object && m.TryGetProperty("ConnectWiseMemberId", out var id) ? id.GetString() : null)
                .Where(id => !string.IsNullOrWhiteSpace(id)).ToList();
        }
        catch (JsonException)
        {
            return [];
        }
    }

    /// <summary>The appointment as the ticket's ConnectWise schedule entry: a moved booking changes the entry it made.</summary>
    private async Task Book(SchedulingInvitationsEntity entity, string technician, string name, DateTime start, DateTime end)
    {
        var (from, to) = (start.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture), end.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
        if (entity.ScheduleId is { } scheduleId)
            await Cw.Patch<CwSchedule>($"schedule/entries/{scheduleId}", ("member", new { identifier = technician }), ("dateStart", from), ("dateEnd", to));
        else
        {
            var created = await Cw.Post<CwSchedule>("schedule/entries", new
            {
                objectId = entity.TicketId, member = new { identifier = technician }, type = new { identifier = "S" },
                name = entity.TicketSummary, dateStart = from, dateEnd = to,
            });
            entity.ScheduleId = created?.Id > 0 ? created.Id : null;
        }
        entity.AssignedTechnicianMemberId = technician;
        entity.AssignedTechnicianName = name;
        entity.ScheduledTime = start;
        entity.ScheduleDurationInMinutes = (int)(end - start).TotalMinutes;
        entity.Status = (int)SchedulingInvitationStatus.Scheduled;
    }

    /// <summary>The booking on the ticket: a discussion note (with the link to move it where the group says so), else an internal one.</summary>
    private async Task BookingNote(SchedulingInvitationsEntity entity, SchedulingGroupsEntity group)
    {
        var text = $"Appointment booked for {entity.ScheduledTime:yyyy-MM-dd HH:mm} UTC with {entity.AssignedTechnicianName}.";
        if (group?.AddSchedulingNoteToExternalNotes == true)
        {
            if (group.IncludeReschedulingLinkInNote)
                text += $" To reschedule: {InvitationUrl(entity.Token)}";
            await Cw.Post<CwNote>($"service/tickets/{entity.TicketId}/notes", new { text, detailDescriptionFlag = true });
        }
        else
            await Cw.Post<CwNote>($"service/tickets/{entity.TicketId}/notes", new { text, internalAnalysisFlag = true });
    }

    private static void Usable(SchedulingInvitationsEntity entity)
    {
        switch (LinkState(entity))
        {
            case SchedulingInvitationLinkState.Found:
                return;
            case SchedulingInvitationLinkState.Expired:
                throw new InvalidOperationException("This appointment link has expired.");
            case SchedulingInvitationLinkState.LimitReached:
                throw new InvalidOperationException("This appointment link has been used too many times. Please contact us.");
            default:
                throw new InvalidOperationException($"This appointment link is no longer active (the invitation is {((SchedulingInvitationStatus)entity.Status).ToString().ToLowerInvariant()}).");
        }
    }

    /// <summary>A time with no zone of its own is read in the request's zone (UTC when it names none).</summary>
    private static DateTime SelectedUtc(DateTime value, string timeZone)
    {
        if (value.Kind != DateTimeKind.Unspecified || Zone(timeZone) is not { } zone)
            return Utc(value);
        return TimeZoneInfo.ConvertTimeToUtc(value, zone);
    }

    private static TimeZoneInfo Zone(string timeZone)
    {
        if (string.IsNullOrWhiteSpace(timeZone))
            return null;
        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById(timeZone.Trim());
        }
        catch (Exception e) when (e is TimeZoneNotFoundException or InvalidTimeZoneException)
        {
            return null;
        }
    }

    private static string ZoneName(string timeZone) => Zone(timeZone)?.Id ?? "UTC";

    private static string FirstText(params string[] values) => values.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v))?.Trim();
}
