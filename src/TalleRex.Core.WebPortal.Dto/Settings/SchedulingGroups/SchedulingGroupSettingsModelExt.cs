/*
 * Extends SchedulingGroupSettingsModel with the full set of options for a scheduling group:
 * boards, members and tasks, owner assignment, priority-based routing and notifications, subgroup
 * choices, appointment sizing, lunch windows and test-mode actions. Arrays, lists and the priority
 * dictionary start empty, so none is null on a new instance, while the optional subgroup ids stay
 * null until set.
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups
{
    public class SchedulingGroupSettingsModelExt : SchedulingGroupSettingsModel
    {
        public bool UseAllBoards { get; set; }

        public string? Description { get; set; }

        public bool PreferSameOwnerForContactTickets { get; set; }

        /// <summary>
        /// The included and restricted board ids are kept in two separate arrays, and UseAllBoards
        /// is a separate flag; this class does not clear either array when that flag is set.
        /// </summary>
        public int[] ConnectWiseBoardsIds { get; set; } = [];

        public int[] RestrictedConnectWiseBoardsIds { get; set; } = [];

        public int MaxNumberOfLunchesAtOneTime { get; set; }

        public bool RouteAll { get; set; }

        public bool ResolutionNoteIfClosed { get; set; }

        public bool ScheduleOnCalendar { get; set; }

        public bool SkillBasedScheduling { get; set; }

        public SchedulingGroupMemberLiteUi[] SchedulingGroupMembers { get; set; } = [];

        public List<GroupTaskUi> GroupTasks { get; set; } = [];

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

        /// <summary>
        /// SchedulingPriorities and ImmediateWorkPriorities are separate arrays, and each has its
        /// own status string, Teams message flag and subgroup id.
        /// </summary>
        public TicketPriority[] SchedulingPriorities { get; set; } = [];

        public string? ImmediateWorkStatus { get; set; }

        public bool SendTeamsMessageToAffectedTechsByImmediateWorkPriority { get; set; }

        public TicketPriority[] ImmediateWorkPriorities { get; set; } = [];

        public bool ScheduleOwnerOnly { get; set; }

        public string? ProcessTheFollowingStatuses { get; set; }

        /// <summary>
        /// Maps each TicketPriority to a string; as a dictionary, it holds at most one entry for
        /// each priority.
        /// </summary>
        public Dictionary<TicketPriority, string> TicketPriorities { get; set; } = [];

        public string? TeamsChatConversationId { get; set; }

        public int[] NotificationPeerIds { get; set; } = [];

        public bool SendNotificationToTeamsChat { get; set; }

        public bool AddInternalNoteToTicket { get; set; }

        public bool SendToSocProcessor { get; set; }

        public bool RunDeviceDiagnostics { get; set; }

        public TicketDiagnosticsLevelUi DeviceDiagnosticsLevel { get; set; }

        /// <summary>
        /// The subgroup ids are nullable, so null means no subgroup was chosen, rather than an id
        /// of zero.
        /// </summary>
        public int? DefaultSubgroupId { get; set; }

        public int? DefaultAfterHoursSubgroup { get; set; }

        public int? SubgroupForSchedulingPriorityId { get; set; }

        public int? SubgroupForImmediateWorkPriorityId { get; set; }

        public int? SubgroupForAfterHours { get; set; }

        public int? SubgroupForNoSkillMatch { get; set; }

        public int BufferTimeBetweenAppointmentsInMinutes { get; set; }

        public int AppointmentSlotSizeInMinutes { get; set; }

        /// <summary>
        /// Holds 11:00 as a time of day on DateTime.MinValue. With the 16:30 end below, the default
        /// window spans 330 minutes, which the default 15-minute LunchIntervalInMinutes divides
        /// into 22 steps.
        /// </summary>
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

        public List<string> TestModeActions { get; set; } = [];
    }
}
