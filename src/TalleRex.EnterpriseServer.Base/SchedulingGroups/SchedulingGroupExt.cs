using System;
using System.Collections.Generic;

using TalleRex.EnterpriseServer.Base.ConnectWise;

namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// A scheduling group with all its settings: boards, members, tasks, priorities, lunch and appointment rules.
/// </summary>
public class SchedulingGroupExt : SchedulingGroupLite
{
    public bool UseAllBoards { get; set; }
    public string? Description { get; set; }
    public bool PreferSameOwnerForContactTickets { get; set; }
    public List<int> ConnectWiseBoardsIds { get; set; } = new List<int>();
    public List<int> RestrictedConnectWiseBoardsIds { get; set; } = new List<int>();
    public int MaxNumberOfLunchesAtOneTime { get; set; }
    public bool RouteAll { get; set; }
    public bool ResolutionNoteIfClosed { get; set; }
    public bool ScheduleOnCalendar { get; set; }
    public bool SkillBasedScheduling { get; set; }
    public List<SchedulingGroupMember> SchedulingGroupMembers { get; set; } = new List<SchedulingGroupMember>();
    public List<GroupTask> GroupTasks { get; set; } = new();
    public bool SendMessageToAffectedTechs { get; set; }
    public bool AssignOwner { get; set; }
    public bool AssignOwnerIfExists { get; set; }
    public bool AssignOwnerMustCheckIn { get; set; }
    public bool AssignOwnerWithinBusinessHours { get; set; }
    public bool SkillBasedOwnerAssignment { get; set; }
    public int? AssignOwnerSubgroup { get; set; }
    public int? SkillsetFallbackSubgroupId { get; set; }
    public bool AddAsResource { get; set; }
    public string? SchedulingStatus { get; set; }
    public bool SendTeamsMessageToAffectedTechsBySchedulingPriority { get; set; }
    public TicketPriority[] SchedulingPriorities { get; set; } = Array.Empty<TicketPriority>();
    public string? ImmediateWorkStatus { get; set; }
    public bool SendTeamsMessageToAffectedTechsByImmediateWorkPriority { get; set; }
    public TicketPriority[] ImmediateWorkPriorities { get; set; } = Array.Empty<TicketPriority>();
    public bool ScheduleOwnerOnly { get; set; }
    public string? ProcessTheFollowingStatuses { get; set; }
    public string? TeamsChatConversationId { get; set; }
    public List<int> NotificationPeerIds { get; set; } = new List<int>();
    public bool SendNotificationToTeamsChat { get; set; }
    public bool AddInternalNoteToTicket { get; set; }
    public bool SendToSocProcessor { get; set; }
    public bool RunDeviceDiagnostics { get; set; }
    public TicketDiagnosticsLevel DeviceDiagnosticsLevel { get; set; }
    public int? DefaultSubgroupId { get; set; }
    public int? DefaultAfterHoursSubgroup { get; set; }
    public int? SubgroupForSchedulingPriorityId { get; set; }
    public int? SubgroupForImmediateWorkPriorityId { get; set; }
    public int? SubgroupForAfterHours { get; set; }
    public int? SubgroupForNoSkillMatch { get; set; }
    public int BufferTimeBetweenAppointmentsInMinutes { get; set; }
    public int AppointmentSlotSizeInMinutes { get; set; }
    public DateTime? LunchRangeStartTime { get; set; } = DateTime.MinValue.AddHours(11);
    public DateTime? LunchRangeEndTime { get; set; }= DateTime.MinValue.AddHours(16).AddMinutes(30);
    public int MaxDaysToSchedule { get; set; }
    public int? LunchIntervalInMinutes { get; set; } = 15;
    public int? LunchDurationInMinutes { get; set; } = 60;
    public int MinimumSkillMatchScore { get; set; }
    public int MaxAppointmentsPerDayPercent { get; set; }
    public bool AddSchedulingNoteToExternalNotes { get; set; }
    public bool IncludeReschedulingLinkInNote { get; set; }
    public string? ReschedulingMessage { get; set; }
    public List<string> TestModeActions { get; set; } = new();
}
