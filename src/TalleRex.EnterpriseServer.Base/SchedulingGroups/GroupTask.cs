using TalleRex.EnterpriseServer.Base.ConnectWise;

namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// One task a scheduling group runs on a ticket (assign owner, schedule appointments, run diagnostics) with its statuses and options.
/// </summary>
public class GroupTask
{
    public string PublicNoteContext { get; set; } = string.Empty;
    public bool SendTeamsMessageToAffectedTechsBySchedulingPriority { get; set; }
    public bool SendTeamsMessageToAffectedTechsByImmediateWorkPriority { get; set; }
    public bool ScheduleOwnerOnly { get; set; }
    public bool ScheduleOnCalendar { get; set; }
    public bool SkillBasedScheduling { get; set; }
    public bool SendMessageToAffectedTechs { get; set; }
    public bool AssignOwner { get; set; }
    public bool AssignOwnerIfExists { get; set; }
    public bool AssignOwnerMustCheckIn { get; set; }
    public bool AssignOwnerWithinBusinessHours { get; set; }
    public bool SkillBasedOwnerAssignment { get; set; }
    public int? AssignOwnerSubgroup { get; set; }
    public int? SkillsetFallbackSubgroupId { get; set; }
    public bool AddAsResource { get; set; }
    public int? OverrideSubgroupId { get; set; }
    public int? OverrideAfterHoursSubgroup { get; set; }
    public int? SubgroupForSchedulingPriorityId { get; set; }
    public int? SubgroupForImmediateWorkPriorityId { get; set; }
    public int? SubgroupForAfterHours { get; set; }
    public int? SubgroupForNoSkillMatch { get; set; }
    public string CompanyId { get; set; } = null!;
    public TicketPriority? OverridePriority { get; set; }
    public int BufferTimeBetweenAppointmentsInMinutes { get; set; }
    public int AppointmentSlotSizeInMinutes { get; set; }
    public int MaxDaysToSchedule { get; set; }
    public int MinimumSkillMatchScore { get; set; }
    public int MaxAppointmentsPerDayPercent { get; set; }
    public bool AddNoteToPublicDiscussion { get; set; }
    public bool RunDeviceDiagnostics { get; set; }
    public TicketDiagnosticsLevel DeviceDiagnosticsLevel { get; set; }
    public string Task { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string Validation { get; set; } = string.Empty;
    public string FailStatus { get; set; } = string.Empty;
    public string SchedulingStatus { get; set; } = string.Empty;
    public TicketPriority[] SchedulingPriorities { get; set; } = Array.Empty<TicketPriority>();
    public string ImmediateWorkStatus { get; set; } = string.Empty;
    public TicketPriority[] ImmediateWorkPriorities { get; set; } = Array.Empty<TicketPriority>();
    public List<string> TestModeActions { get; set; } = new();
    public bool ScheduleOnlyNotCovered { get; set; }
    public bool SendTeamsMessageToAffectedTechsByRequestedTime { get; set; }
}
