using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.SchedulingGroups;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.SchedulingInvitations;

/// <summary>
/// Invitations that let a ConnectWise ticket's contact book the ticket's appointment through a link. A scheduling group
/// of the panel user picks the technician (skills, free time, open tickets, the member's share); the link's token is the
/// customer's only credential, so every token call checks the invitation's state and expiry itself, and the booking is
/// written as a ConnectWise schedule entry of the ticket.
/// </summary>
public partial class SchedulingInvitationsController : ISchedulingInvitationsController
{
    private const string TaskSource = "SCHEDULING_INVITATIONS";

    /// <summary>Bookings and moves one link may make over its life; the portal also caps them per hour.</summary>
    internal const int MaxBookingsPerInvitation = 10;

    private const int DefaultValidDays = 7;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ISchedulingGroupsController _groups;
    private readonly IConnectWiseController _connectWise;
    private readonly ITaskManager _taskManager;
    private ConnectWiseApi _cwApi;

    public SchedulingInvitationsController(EnterpriseServerContext db, SecurityContext security, ISchedulingGroupsController groups,
        IConnectWiseController connectWise, ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _groups = groups;
        _connectWise = connectWise;
        _taskManager = taskManager;
    }

    private ConnectWiseApi Cw => _cwApi ??= ConnectWiseApi.Open(_db);

    private static readonly SchedulingInvitationStatus[] OpenStatuses =
        [SchedulingInvitationStatus.Pending, SchedulingInvitationStatus.Scheduled, SchedulingInvitationStatus.Escalated];

    public SchedulingInvitation[] GetSchedulingInvitations(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SchedulingInvitations.AsNoTracking().Where(i => i.UserId == userId)
            .OrderByDescending(i => i.CreatedDate).ThenByDescending(i => i.SchedulingInvitationId)
            .ToList().Select(ToModel).ToArray();
    }

    public async Task<SchedulingInvitation> TriggerAutoScheduling(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute)
    {
        _security.CheckUserAccess(_db, userId);
        if (ticketId <= 0)
            throw new ArgumentException("A ticket number is required.");

        var ticket = await Cw.Get<CwTicket>($"service/tickets/{ticketId}") ?? throw new InvalidOperationException($"Ticket {ticketId} is not found.");
        if (ticket.ClosedFlag == true)
            throw new InvalidOperationException($"Ticket {ticketId} is closed.");

        var groups = await _groups.GetSchedulingGroupsExt(userId, ticket.Board?.Id ?? 0, SchedulingGroupSettingsType.New);
        var group = groups.Where(g => g.SchedulingGroupMembers.Any(m => !string.IsNullOrWhiteSpace(m.ConnectWiseMemberId)))
            .OrderByDescending(g => g.ScheduleOnCalendar).FirstOrDefault()
            ?? throw new InvalidOperationException($"No scheduling group of this user takes tickets of board {ticket.Board?.Name ?? "(none)"}.");
        var groupEntity = await _db.SchedulingGroups.AsNoTracking().FirstAsync(g => g.SchedulingGroupId == group.Id);

        var candidates = await RankCandidates(group, groupEntity, ticket, useSkillsetOverride);
        var chosen = candidates.FirstOrDefault(c => c.FreeSlots > 0)
            ?? throw new InvalidOperationException($"No technician of group {group.Name} has a free slot within {Rules(groupEntity).Days} days.");
        var member = await CwMemberName(chosen.Member.ConnectWiseMemberId);

        var now = DateTime.UtcNow;
        var entity = new SchedulingInvitationsEntity
        {
            UserId = userId,
            SchedulingGroupId = group.Id,
            TicketId = ticketId,
            TicketSummary = Cut(ticket.Summary, 256),
            CompanyId = ticket.Company?.Id,
            ContactId = ticket.Contact?.Id,
            ContactEmail = Cut(ticket.ContactEmailAddress, 256),
            Token = NewToken(),
            Status = (int)SchedulingInvitationStatus.Pending,
            AssignedTechnicianMemberId = chosen.Member.ConnectWiseMemberId,
            AssignedTechnicianName = member,
            AllowTechnicianChange = !group.ScheduleOwnerOnly && candidates.Count(c => c.FreeSlots > 0) > 1,
            MembersAndScoresJson = JsonSerializer.Serialize(candidates.Select(c => new
            {
                c.Member, c.OpenTickets, c.SkillScore, c.AvailabilityScore, c.WorkloadScore, c.TotalScore,
            })),
            ExpiredAt = now.AddDays(Rules(groupEntity).Days),
            CreatedDate = now,
            LastInteractionTimestamp = now,
        };

        // A dry run shows the choice only: nothing is kept and no link is handed out.
        if (!scheduleExecute)
        {
            var preview = ToModel(entity);
            preview.InvitationUrl = string.Empty;
            return preview;
        }

        // One live link per ticket: an earlier one that still waits is replaced.
        foreach (var older in _db.SchedulingInvitations.Where(i => i.TicketId == ticketId && i.Status == (int)SchedulingInvitationStatus.Pending))
            older.Status = (int)SchedulingInvitationStatus.Cancelled;
        _db.SchedulingInvitations.Add(entity);
        await _db.SaveChangesAsync();

        var message = string.IsNullOrWhiteSpace(groupEntity.ReschedulingMessage)
            ? "Please choose a time for your appointment with {0}:" : groupEntity.ReschedulingMessage.Trim();
        await Cw.Post<CwNote>($"service/tickets/{ticketId}/notes", new
        {
            text = $"{(message.Contains("{0}") ? message.Replace("{0}", member) : message)} {InvitationUrl(entity.Token)}",
            detailDescriptionFlag = true,
        });
        _taskManager.WriteInfo(TaskSource, "TRIGGER_AUTO_SCHEDULING", ticketId.ToString(),
            $"InvitationId={entity.SchedulingInvitationId}; Member={entity.AssignedTechnicianMemberId}; Group={group.Name}");
        return ToModel(entity);
    }

    public async Task CancelSchedulingInvitation(int userId, int invitationId)
    {
        _security.CheckUserAccess(_db, userId);
        var entity = await _db.SchedulingInvitations.FirstOrDefaultAsync(i => i.SchedulingInvitationId == invitationId && i.UserId == userId)
            ?? throw new InvalidOperationException($"Invitation {invitationId} is not found.");
        var status = EffectiveStatus(entity);
        if (status is SchedulingInvitationStatus.Cancelled or SchedulingInvitationStatus.Expired)
            throw new InvalidOperationException($"Invitation {invitationId} is already {status.ToString().ToLowerInvariant()}.");

        // An appointment still ahead is taken off the technician's calendar the way the customer portal clears one.
        if (entity.ScheduleId is { } scheduleId && entity.ScheduledTime > DateTime.UtcNow)
            await Cw.Patch<CwSchedule>($"schedule/entries/{scheduleId}", ("doneFlag", true));
        entity.Status = (int)SchedulingInvitationStatus.Cancelled;
        entity.LastInteractionTimestamp = DateTime.UtcNow;
        await _db.SaveChangesAsync();
        _taskManager.WriteInfo(TaskSource, "CANCEL_SCHEDULING_INVITATION", entity.TicketId.ToString(), $"InvitationId={invitationId}");
    }

    public SchedulingInvitation GetInvitationByToken(string invitationToken, string ipAddress)
    {
        var entity = ByToken(invitationToken, tracked: false);
        return entity == null ? new SchedulingInvitation { LinkState = SchedulingInvitationLinkState.Invalid } : ToModel(entity);
    }

    public async Task<SchedulingInvitation> ValidateAndGetInvitation(string invitationToken, string ipAddress)
    {
        var entity = ByToken(invitationToken, tracked: true);
        if (entity == null)
            return new SchedulingInvitation { LinkState = SchedulingInvitationLinkState.Invalid };

        // An invitation found past its time is marked so, and every visit is noted.
        entity.Status = (int)EffectiveStatus(entity);
        Touch(entity, ipAddress);
        await _db.SaveChangesAsync();
        return ToModel(entity);
    }

    public async Task<bool> EscalateByInvitationToken(string invitationToken, string reason, string urgency, string ipAddress)
    {
        if (string.IsNullOrWhiteSpace(reason))
            throw new ArgumentException("A reason is required.");
        var entity = UsableByToken(invitationToken);
        urgency = string.IsNullOrWhiteSpace(urgency) ? "business-impact" : urgency.Trim();

        if (entity.CompanyId is { } companyId && entity.ContactId is { } contactId)
            await _connectWise.EscalateCustomerTicket(entity.TicketId, companyId, contactId, null, entity.ContactEmail, reason.Trim(), urgency);
        else
            await Cw.Post<CwNote>($"service/tickets/{entity.TicketId}/notes", new { text = $"Escalation ({urgency}): {reason.Trim()}", detailDescriptionFlag = true });

        entity.Status = (int)SchedulingInvitationStatus.Escalated;
        Touch(entity, ipAddress);
        await _db.SaveChangesAsync();
        _taskManager.WriteInfo(TaskSource, "ESCALATE_BY_INVITATION", entity.TicketId.ToString(), $"InvitationId={entity.SchedulingInvitationId}; Urgency={urgency}; Ip={ipAddress}");
        return true;
    }

    public async Task<string> GetCustomerRescheduleLink(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        var entity = (await CustomerInvitations(ticketId, companyId, contactId, contactEmail))
            .Where(i => LinkState(i) == SchedulingInvitationLinkState.Found)
            .OrderByDescending(i => i.CreatedDate).FirstOrDefault();
        return entity == null ? null : InvitationUrl(entity.Token);
    }

    public async Task<bool> CloseCustomerInvitations(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        var open = (await CustomerInvitations(ticketId, companyId, contactId, contactEmail))
            .Where(i => OpenStatuses.Contains((SchedulingInvitationStatus)i.Status)).ToList();
        foreach (var entity in open)
        {
            entity.Status = (int)SchedulingInvitationStatus.Closed;
            entity.LastInteractionTimestamp = DateTime.UtcNow;
        }
        await _db.SaveChangesAsync();
        if (open.Count > 0)
            _taskManager.WriteInfo(TaskSource, "CLOSE_CUSTOMER_INVITATIONS", ticketId.ToString(), $"Closed={open.Count}");
        return open.Count > 0;
    }

    #region Helpers

    /// <summary>
    /// The invitations of a customer's ticket: only a caller that signed its contact in (the WebDavPortal, which passes
    /// the contact's ConnectWise claims) or a panel user reaches them, and only those of that company and contact.
    /// </summary>
    private async Task<List<SchedulingInvitationsEntity>> CustomerInvitations(int ticketId, int companyId, int contactId, string contactEmail)
    {
        if (!_security.IsAuthenticated && !SecurityContext.IsWebDav)
            throw new UnauthorizedAccessException("The customer's invitations are reached from the customer portal only.");
        var rows = await _db.SchedulingInvitations.Where(i => i.TicketId == ticketId && i.CompanyId == companyId).ToListAsync();
        return rows.Where(i => i.ContactId == contactId
            || (!string.IsNullOrWhiteSpace(contactEmail) && string.Equals(i.ContactEmail, contactEmail.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
    }

    private SchedulingInvitationsEntity ByToken(string token, bool tracked)
    {
        if (string.IsNullOrWhiteSpace(token))
            return null;
        var query = tracked ? _db.SchedulingInvitations : _db.SchedulingInvitations.AsNoTracking();
        return query.FirstOrDefault(i => i.Token == token.Trim());
    }

    /// <summary>The token's invitation while its link may still be used; otherwise the refusal the link's state gives.</summary>
    private SchedulingInvitationsEntity UsableByToken(string token)
    {
        var entity = ByToken(token, tracked: true) ?? throw new UnauthorizedAccessException("The appointment link is not valid.");
        Usable(entity);
        return entity;
    }

    private static void Touch(SchedulingInvitationsEntity entity, string ipAddress)
    {
        entity.LastInteractionTimestamp = DateTime.UtcNow;
        entity.LastInteractionIp = Cut(ipAddress, 64);
    }

    /// <summary>A waiting or escalated invitation past its time reads as expired; a booked one keeps its appointment.</summary>
    private static SchedulingInvitationStatus EffectiveStatus(SchedulingInvitationsEntity e)
    {
        var status = (SchedulingInvitationStatus)e.Status;
        return status is SchedulingInvitationStatus.Pending or SchedulingInvitationStatus.Escalated && IsPast(e.ExpiredAt)
            ? SchedulingInvitationStatus.Expired : status;
    }

    private static SchedulingInvitationLinkState LinkState(SchedulingInvitationsEntity e)
    {
        var status = EffectiveStatus(e);
        if (status is SchedulingInvitationStatus.Cancelled or SchedulingInvitationStatus.Closed)
            return SchedulingInvitationLinkState.Invalid;
        if (status == SchedulingInvitationStatus.Expired || IsPast(e.ExpiredAt))
            return SchedulingInvitationLinkState.Expired;
        return e.BookingCount >= MaxBookingsPerInvitation ? SchedulingInvitationLinkState.LimitReached : SchedulingInvitationLinkState.Found;
    }

    private static bool IsPast(DateTime? value) => value.HasValue && Utc(value.Value) <= DateTime.UtcNow;

    private static DateTime Utc(DateTime value) => value.Kind switch
    {
        DateTimeKind.Utc => value,
        DateTimeKind.Local => value.ToUniversalTime(),
        _ => DateTime.SpecifyKind(value, DateTimeKind.Utc),
    };

    private static DateTime? Utc(DateTime? value) => value.HasValue ? Utc(value.Value) : null;

    private SchedulingInvitation ToModel(SchedulingInvitationsEntity e) => new()
    {
        SchedulingInvitationId = e.SchedulingInvitationId,
        TicketId = e.TicketId,
        TicketSummary = e.TicketSummary,
        ScheduledTime = Utc(e.ScheduledTime),
        ScheduleDurationInMinutes = e.ScheduleDurationInMinutes,
        ScheduleId = e.ScheduleId,
        ExpiredAt = Utc(e.ExpiredAt),
        MemberId = e.AssignedTechnicianMemberId,
        TechnicianName = e.AssignedTechnicianName,
        AssignedTechnicianId = e.AssignedTechnicianMemberId,
        AssignedTechnicianName = e.AssignedTechnicianName,
        AssignedTechnicianMemberId = e.AssignedTechnicianMemberId,
        AlternatePhoneNumber = e.AlternatePhoneNumber,
        Status = EffectiveStatus(e),
        InvitationUrl = InvitationUrl(e.Token),
        LastInteractionTimestamp = Utc(e.LastInteractionTimestamp),
        CreatedDate = Utc(e.CreatedDate),
        AllowTechnicianChange = e.AllowTechnicianChange,
        MembersAndScoresJson = e.MembersAndScoresJson,
        LinkState = LinkState(e),
    };

    /// <summary>The customer portal's booking page of the token, under the WebDAV portal address of the system settings.</summary>
    private string InvitationUrl(string token)
    {
        var portal = _db.SystemSettings.AsNoTracking()
            .Where(s => s.SettingsName == Base.System.SystemSettings.WebdavPortalSettings && s.PropertyName == Base.System.SystemSettings.WebdavPortalUrl)
            .Select(s => s.PropertyValue).FirstOrDefault();
        return $"{(portal ?? string.Empty).Trim().TrimEnd('/')}/appointments/{token}";
    }

    private static string NewToken() =>
        Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string Cut(string value, int length) => value == null || value.Length <= length ? value : value[..length];

    private async Task<string> CwMemberName(string identifier)
    {
        var member = (await Cw.List<CwMember>("system/members", "identifier=" + ConnectWiseApi.Quote(identifier), pageSize: 1)).FirstOrDefault();
        var name = member == null ? null : $"{member.FirstName} {member.LastName}".Trim();
        return string.IsNullOrEmpty(name) ? identifier : name;
    }

    #endregion
}
