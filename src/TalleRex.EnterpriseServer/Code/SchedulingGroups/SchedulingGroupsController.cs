using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.SchedulingGroups;

/// <summary>
/// The scheduling groups of a user's ConnectWise dispatching (routing, lunches, notifications, contacts), kept in
/// SchedulingGroups with their lists (boards, members, tasks, priorities, peers) as JSON in the ntext columns. A
/// user's groups are reached by whoever reaches the user (<see cref="SecurityContext.CanAccessUser"/>).
/// </summary>
public class SchedulingGroupsController : ISchedulingGroupsController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public SchedulingGroupsController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public async Task<SchedulingGroupLite> AddSchedulingGroup(int userId, SchedulingGroupExt schedulingGroup)
    {
        _security.CheckUserAccess(_db, userId);
        Validate(userId, schedulingGroup, 0);
        var entity = new SchedulingGroupsEntity { UserID = userId };
        Write(schedulingGroup, entity);
        _db.SchedulingGroups.Add(entity);
        await _db.SaveChangesAsync();
        return ToLite(entity);
    }

    /// <summary>Removes the group; the groups that named it as a subgroup fall back to none.</summary>
    public async Task DeleteSchedulingGroup(int userId, int schedulingGroupId)
    {
        var entity = await Find(userId, schedulingGroupId);
        var id = (int?)entity.SchedulingGroupId;
        foreach (var other in await _db.SchedulingGroups.Where(g => g.UserID == entity.UserID && g.SchedulingGroupId != entity.SchedulingGroupId
                     && (g.DefaultSubgroupId == id || g.SubgroupForSchedulingPriorityId == id || g.SubgroupForImmediateWorkPriorityId == id
                         || g.SubgroupForAfterHours == id || g.DefaultAfterHoursSubgroup == id || g.AssignOwnerSubgroup == id
                         || g.SubgroupForNoSkillMatch == id || g.SkillsetFallbackSubgroupId == id)).ToListAsync())
        {
            other.DefaultSubgroupId = Unless(other.DefaultSubgroupId, id);
            other.SubgroupForSchedulingPriorityId = Unless(other.SubgroupForSchedulingPriorityId, id);
            other.SubgroupForImmediateWorkPriorityId = Unless(other.SubgroupForImmediateWorkPriorityId, id);
            other.SubgroupForAfterHours = Unless(other.SubgroupForAfterHours, id);
            other.DefaultAfterHoursSubgroup = Unless(other.DefaultAfterHoursSubgroup, id);
            other.AssignOwnerSubgroup = Unless(other.AssignOwnerSubgroup, id);
            other.SubgroupForNoSkillMatch = Unless(other.SubgroupForNoSkillMatch, id);
            other.SkillsetFallbackSubgroupId = Unless(other.SkillsetFallbackSubgroupId, id);
        }
        _db.SchedulingGroups.Remove(entity);
        await _db.SaveChangesAsync();
    }

    public async Task<SchedulingGroupExt> GetSchedulingGroup(int userId, int schedulingGroupId) =>
        ToExt(await Find(userId, schedulingGroupId));

    /// <summary>The user's groups that are not subgroups, by name.</summary>
    public List<SchedulingGroupLite> GetSchedulingGroups(int userId) => Lites(userId, subgroups: false);

    /// <summary>The user's subgroups, the groups that another group routes to.</summary>
    public List<SchedulingGroupLite> GetSubgroups(int userId) => Lites(userId, subgroups: true);

    /// <summary>The user's groups that serve the board (all its boards, or the board among them; any board for 0), of the kind when given.</summary>
    public async Task<List<SchedulingGroupExt>> GetSchedulingGroupsExt(int userId, int boardId, SchedulingGroupSettingsType? schedulingGroupSettingsType)
    {
        _security.CheckUserAccess(_db, userId);
        var query = _db.SchedulingGroups.AsNoTracking().Where(g => g.UserID == userId);
        if (schedulingGroupSettingsType is { } type)
            query = query.Where(g => g.Type == (int)type);
        var groups = (await query.OrderBy(g => g.Name).ToListAsync()).Select(ToExt).ToList();
        return boardId <= 0 ? groups : groups.Where(g => g.UseAllBoards || g.ConnectWiseBoardsIds.Contains(boardId)).ToList();
    }

    public async Task UpdateSchedulingGroup(int userId, SchedulingGroupExt schedulingGroup)
    {
        var entity = await Find(userId, schedulingGroup?.Id ?? 0);
        Validate(entity.UserID, schedulingGroup!, entity.SchedulingGroupId);
        Write(schedulingGroup!, entity);
        await _db.SaveChangesAsync();
    }

    /// <summary>
    /// The members' average level of each skill (by the skill's name), from the skill assignments of the members
    /// (their ConnectWise identifier or user name) that were set or confirmed in the last <paramref name="days"/>
    /// days (all of them for 0); only members that the caller reaches count.
    /// </summary>
    public async Task<Dictionary<string, double>> GetAverageSkillScores(string[] memberIdentifiers, int days)
    {
        var identifiers = (memberIdentifiers ?? []).Where(i => !string.IsNullOrWhiteSpace(i)).Select(i => i.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        if (identifiers.Count == 0 || !_security.IsAuthenticated)
            return new Dictionary<string, double>();

        var query = from a in _db.UserSkillAssignments.AsNoTracking()
                    join u in _db.Users.AsNoTracking() on a.UserID equals u.UserID
                    join s in _db.SkillsetDefinitions.AsNoTracking() on a.SkillsetDefinitionId equals s.SkillsetDefinitionId
                    where (a.UserIdentifier != null && identifiers.Contains(a.UserIdentifier)) || (u.Username != null && identifiers.Contains(u.Username))
                    select new { a.UserID, a.Level, a.LastModifiedDate, s.Name };
        var rows = await query.ToListAsync();
        if (days > 0)
        {
            var since = DateTime.UtcNow.AddDays(-days);
            rows = rows.Where(r => r.LastModifiedDate >= since).ToList();
        }
        if (!_security.IsAdministrator)
        {
            var reachable = Log.AuditLogController.UserTree(_db, _security.EffectiveUserId);
            rows = rows.Where(r => reachable.Contains(r.UserID)).ToList();
        }
        return rows.Where(r => !string.IsNullOrEmpty(r.Name))
            .GroupBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => Math.Round(g.Average(r => (double)r.Level), 2), StringComparer.OrdinalIgnoreCase);
    }

    #region Helpers

    private List<SchedulingGroupLite> Lites(int userId, bool subgroups)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SchedulingGroups.AsNoTracking().Where(g => g.UserID == userId && g.IsSubgroup == subgroups)
            .OrderBy(g => g.Name).ToList().Select(ToLite).ToList();
    }

    /// <summary>The group, when it belongs to the user and the caller reaches that user.</summary>
    private async Task<SchedulingGroupsEntity> Find(int userId, int schedulingGroupId)
    {
        _security.CheckUserAccess(_db, userId);
        return await _db.SchedulingGroups.FirstOrDefaultAsync(g => g.SchedulingGroupId == schedulingGroupId && g.UserID == userId)
            ?? throw new KeyNotFoundException($"Scheduling group {schedulingGroupId} is not found.");
    }

    /// <summary>A name is required and unique among the user's groups; a subgroup named by the group must be one of the user's.</summary>
    private void Validate(int userId, SchedulingGroupExt group, int selfId)
    {
        ArgumentNullException.ThrowIfNull(group);
        var name = group.Name?.Trim();
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("The scheduling group's name is required.", nameof(group));
        if (name.Length > 100)
            throw new ArgumentException("The scheduling group's name is longer than 100 characters.", nameof(group));
        if (_db.SchedulingGroups.Any(g => g.UserID == userId && g.SchedulingGroupId != selfId && g.Name == name))
            throw new ArgumentException($"A scheduling group named {name} exists already.", nameof(group));

        var referenced = new[]
        {
            group.DefaultSubgroupId, group.DefaultAfterHoursSubgroup, group.SubgroupForSchedulingPriorityId, group.SubgroupForImmediateWorkPriorityId,
            group.SubgroupForAfterHours, group.SubgroupForNoSkillMatch, group.AssignOwnerSubgroup, group.SkillsetFallbackSubgroupId,
        }.Concat(group.GroupTasks?.SelectMany(t => new[] { t.AssignOwnerSubgroup, t.SkillsetFallbackSubgroupId, t.OverrideSubgroupId, t.OverrideAfterHoursSubgroup,
            t.SubgroupForSchedulingPriorityId, t.SubgroupForImmediateWorkPriorityId, t.SubgroupForAfterHours, t.SubgroupForNoSkillMatch }) ?? [])
            .Where(i => i is > 0).Select(i => i!.Value).Distinct().ToList();
        var known = _db.SchedulingGroups.Where(g => g.UserID == userId && referenced.Contains(g.SchedulingGroupId)).Select(g => g.SchedulingGroupId).ToList();
        var missing = referenced.Except(known).ToList();
        if (missing.Count > 0)
            throw new ArgumentException($"The subgroup {string.Join(", ", missing)} is not one of the user's scheduling groups.", nameof(group));
    }

    private static int? Unless(int? value, int? removed) => value == removed ? null : value;

    private static SchedulingGroupLite ToLite(SchedulingGroupsEntity e) => new()
    {
        Id = e.SchedulingGroupId, Name = e.Name, Type = (SchedulingGroupSettingsType)e.Type, IsSubgroup = e.IsSubgroup,
    };

    private static void Write(SchedulingGroupExt m, SchedulingGroupsEntity e)
    {
        e.Name = m.Name.Trim();
        e.Type = (int)m.Type;
        e.IsSubgroup = m.IsSubgroup;
        e.Description = m.Description;
        e.UseAllBoards = m.UseAllBoards;
        e.ConnectWiseBoardIds = ToJson(m.ConnectWiseBoardsIds ?? []);
        e.RestrictedConnectWiseBoardsIds = ToJson(m.RestrictedConnectWiseBoardsIds ?? []);
        e.ConnectWiseMembersData = ToJson(m.SchedulingGroupMembers ?? []);
        e.GroupTasks = ToJson(m.GroupTasks ?? []);
        e.MaxNumberOfLunchesAtOneTime = m.MaxNumberOfLunchesAtOneTime;
        e.PreferSameOwnerForContactTickets = m.PreferSameOwnerForContactTickets;
        e.RouteAll = m.RouteAll;
        e.ResolutionNoteIfClosed = m.ResolutionNoteIfClosed;
        e.SchedulingStatus = m.SchedulingStatus;
        e.SchedulingPriorities = ToJson(m.SchedulingPriorities ?? []);
        e.ImmediateWorkStatus = m.ImmediateWorkStatus;
        e.ImmediateWorkPriorities = ToJson(m.ImmediateWorkPriorities ?? []);
        e.AssignOwner = m.AssignOwner;
        e.AssignOwnerIfExists = m.AssignOwnerIfExists;
        e.AssignOwnerMustCheckIn = m.AssignOwnerMustCheckIn;
        e.AssignOwnerWithinBusinessHours = m.AssignOwnerWithinBusinessHours;
        e.AssignOwnerSubgroup = m.AssignOwnerSubgroup;
        e.SkillBasedOwnerAssignment = m.SkillBasedOwnerAssignment;
        e.SkillsetFallbackSubgroupId = m.SkillsetFallbackSubgroupId;
        e.ScheduleOnCalendar = m.ScheduleOnCalendar;
        e.SkillBasedScheduling = m.SkillBasedScheduling;
        e.SendMessageToAffectedTechs = m.SendMessageToAffectedTechs;
        e.AddInternalNoteToTicket = m.AddInternalNoteToTicket;
        e.SendToSocProcessor = m.SendToSocProcessor;
        e.RunDeviceDiagnostics = m.RunDeviceDiagnostics;
        e.DeviceDiagnosticsLevel = (int)m.DeviceDiagnosticsLevel;
        e.SendNotificationToTeamsChat = m.SendNotificationToTeamsChat;
        e.TeamsChatConversationId = m.TeamsChatConversationId;
        e.SendTeamsMessageToAffectedTechsByImmediateWorkPriority = m.SendTeamsMessageToAffectedTechsByImmediateWorkPriority;
        e.SendTeamsMessageToAffectedTechsBySchedulingPriority = m.SendTeamsMessageToAffectedTechsBySchedulingPriority;
        e.ScheduleOwnerOnly = m.ScheduleOwnerOnly;
        e.ProcessTheFollowingStatuses = m.ProcessTheFollowingStatuses;
        e.DefaultSubgroupId = m.DefaultSubgroupId;
        e.DefaultAfterHoursSubgroup = m.DefaultAfterHoursSubgroup;
        e.SubgroupForSchedulingPriorityId = m.SubgroupForSchedulingPriorityId;
        e.SubgroupForImmediateWorkPriorityId = m.SubgroupForImmediateWorkPriorityId;
        e.SubgroupForAfterHours = m.SubgroupForAfterHours;
        e.SubgroupForNoSkillMatch = m.SubgroupForNoSkillMatch;
        e.AddAsResource = m.AddAsResource;
        e.BufferTimeBetweenAppointmentsInMinutes = m.BufferTimeBetweenAppointmentsInMinutes;
        e.AppointmentSlotSizeInMinutes = m.AppointmentSlotSizeInMinutes;
        e.MaxDaysToSchedule = m.MaxDaysToSchedule;
        e.MinimumSkillMatchScore = m.MinimumSkillMatchScore;
        e.MaxAppointmentsPerDayPercent = m.MaxAppointmentsPerDayPercent;
        // A time of day: the date part that the model carries is dropped.
        e.LunchRangeStartTime = m.LunchRangeStartTime?.TimeOfDay;
        e.LunchRangeEndTime = m.LunchRangeEndTime?.TimeOfDay;
        e.LunchIntervalInMinutes = m.LunchIntervalInMinutes;
        e.LunchDurationInMinutes = m.LunchDurationInMinutes;
        e.NotificationPeerIds = ToJson(m.NotificationPeerIds ?? []);
        e.AddSchedulingNoteToExternalNotes = m.AddSchedulingNoteToExternalNotes;
        e.IncludeReschedulingLinkInNote = m.IncludeReschedulingLinkInNote;
        e.ReschedulingMessage = m.ReschedulingMessage;
        e.TestModeActions = ToJson(m.TestModeActions ?? []);
    }

    private static SchedulingGroupExt ToExt(SchedulingGroupsEntity e) => new()
    {
        Id = e.SchedulingGroupId,
        Name = e.Name,
        Type = (SchedulingGroupSettingsType)e.Type,
        IsSubgroup = e.IsSubgroup,
        Description = e.Description,
        UseAllBoards = e.UseAllBoards,
        ConnectWiseBoardsIds = FromJson<List<int>>(e.ConnectWiseBoardIds) ?? [],
        RestrictedConnectWiseBoardsIds = FromJson<List<int>>(e.RestrictedConnectWiseBoardsIds) ?? [],
        SchedulingGroupMembers = FromJson<List<SchedulingGroupMember>>(e.ConnectWiseMembersData) ?? [],
        GroupTasks = FromJson<List<GroupTask>>(e.GroupTasks) ?? [],
        MaxNumberOfLunchesAtOneTime = e.MaxNumberOfLunchesAtOneTime,
        PreferSameOwnerForContactTickets = e.PreferSameOwnerForContactTickets,
        RouteAll = e.RouteAll,
        ResolutionNoteIfClosed = e.ResolutionNoteIfClosed,
        SchedulingStatus = e.SchedulingStatus,
        SchedulingPriorities = FromJson<TicketPriority[]>(e.SchedulingPriorities) ?? [],
        ImmediateWorkStatus = e.ImmediateWorkStatus,
        ImmediateWorkPriorities = FromJson<TicketPriority[]>(e.ImmediateWorkPriorities) ?? [],
        AssignOwner = e.AssignOwner,
        AssignOwnerIfExists = e.AssignOwnerIfExists,
        AssignOwnerMustCheckIn = e.AssignOwnerMustCheckIn,
        AssignOwnerWithinBusinessHours = e.AssignOwnerWithinBusinessHours,
        AssignOwnerSubgroup = e.AssignOwnerSubgroup,
        SkillBasedOwnerAssignment = e.SkillBasedOwnerAssignment,
        SkillsetFallbackSubgroupId = e.SkillsetFallbackSubgroupId,
        ScheduleOnCalendar = e.ScheduleOnCalendar,
        SkillBasedScheduling = e.SkillBasedScheduling,
        SendMessageToAffectedTechs = e.SendMessageToAffectedTechs,
        AddInternalNoteToTicket = e.AddInternalNoteToTicket,
        SendToSocProcessor = e.SendToSocProcessor,
        RunDeviceDiagnostics = e.RunDeviceDiagnostics,
        DeviceDiagnosticsLevel = (TicketDiagnosticsLevel)e.DeviceDiagnosticsLevel,
        SendNotificationToTeamsChat = e.SendNotificationToTeamsChat,
        TeamsChatConversationId = e.TeamsChatConversationId,
        SendTeamsMessageToAffectedTechsByImmediateWorkPriority = e.SendTeamsMessageToAffectedTechsByImmediateWorkPriority,
        SendTeamsMessageToAffectedTechsBySchedulingPriority = e.SendTeamsMessageToAffectedTechsBySchedulingPriority,
        ScheduleOwnerOnly = e.ScheduleOwnerOnly,
        ProcessTheFollowingStatuses = e.ProcessTheFollowingStatuses,
        DefaultSubgroupId = e.DefaultSubgroupId,
        DefaultAfterHoursSubgroup = e.DefaultAfterHoursSubgroup,
        SubgroupForSchedulingPriorityId = e.SubgroupForSchedulingPriorityId,
        SubgroupForImmediateWorkPriorityId = e.SubgroupForImmediateWorkPriorityId,
        SubgroupForAfterHours = e.SubgroupForAfterHours,
        SubgroupForNoSkillMatch = e.SubgroupForNoSkillMatch,
        AddAsResource = e.AddAsResource,
        BufferTimeBetweenAppointmentsInMinutes = e.BufferTimeBetweenAppointmentsInMinutes ?? 0,
        AppointmentSlotSizeInMinutes = e.AppointmentSlotSizeInMinutes ?? 0,
        MaxDaysToSchedule = e.MaxDaysToSchedule ?? 0,
        MinimumSkillMatchScore = e.MinimumSkillMatchScore ?? 0,
        MaxAppointmentsPerDayPercent = e.MaxAppointmentsPerDayPercent ?? 0,
        LunchRangeStartTime = e.LunchRangeStartTime is { } start ? DateTime.MinValue.Add(start) : null,
        LunchRangeEndTime = e.LunchRangeEndTime is { } end ? DateTime.MinValue.Add(end) : null,
        LunchIntervalInMinutes = e.LunchIntervalInMinutes,
        LunchDurationInMinutes = e.LunchDurationInMinutes,
        NotificationPeerIds = FromJson<List<int>>(e.NotificationPeerIds) ?? [],
        AddSchedulingNoteToExternalNotes = e.AddSchedulingNoteToExternalNotes,
        IncludeReschedulingLinkInNote = e.IncludeReschedulingLinkInNote,
        ReschedulingMessage = e.ReschedulingMessage,
        TestModeActions = FromJson<List<string>>(e.TestModeActions) ?? [],
    };

    private static string ToJson<T>(T value) => JsonSerializer.Serialize(value);

    /// <summary>The list a column holds; an empty or unreadable column (a comma list of an older writer) as ids where it can.</summary>
    private static T? FromJson<T>(string? json) where T : class
    {
        if (string.IsNullOrWhiteSpace(json))
            return null;
        try
        {
            return JsonSerializer.Deserialize<T>(json);
        }
        catch (JsonException)
        {
            if (typeof(T) == typeof(List<int>))
                return json.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(s => int.TryParse(s, out var i) ? (int?)i : null).Where(i => i != null).Select(i => i!.Value).ToList() as T;
            return null;
        }
    }

    #endregion
}
